// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): scenes are builders registered by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly List<(Scene scene, Action builder)> scenes = new List<(Scene, Action)>();
        private static Scene activeScene = new Scene { buildIndex = -1 };
        private static Scene? pendingScene;

        // The host's part: what scene `name` at `buildIndex` holds is made by `builder` (GameObjects and components).
        public static void RegisterScene(string name, int buildIndex, Action builder)
        {
            scenes.RemoveAll(s => s.scene.buildIndex == buildIndex || s.scene.name == name);
            scenes.Add((new Scene { name = name, buildIndex = buildIndex }, builder));
        }

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(int sceneBuildIndex) => Request(Find(s => s.buildIndex == sceneBuildIndex, "build index " + sceneBuildIndex));

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Request(Find(s => s.name == sceneName, "'" + sceneName + "'"));
            return new AsyncOperation();
        }

        private static Scene? Find(Func<Scene, bool> match, string what)
        {
            foreach (var entry in scenes)
                if (match(entry.scene)) return entry.scene;
            Debug.LogError("Scene " + what + " couldn't be loaded because it has not been registered.");
            return null;
        }

        // A load asked for during a frame happens at the end of that frame; between frames, at the start of the next.
        private static void Request(Scene? scene)
        {
            if (scene != null) pendingScene = scene;
        }

        internal static void LoadPending()
        {
            if (pendingScene == null) return;
            Scene scene = pendingScene.Value;
            pendingScene = null;
            Engine.DestroyAll(false);
            activeScene = scene;
            Build(scenes.First(s => s.scene.buildIndex == scene.buildIndex).builder);
        }

        internal static void Clear()
        {
            activeScene = new Scene { buildIndex = -1 };
            pendingScene = null;
        }

        // Components added by the builder get their placeholders and wake up after it returns, as after deserializing.
        private static void Build(Action builder)
        {
            var added = new List<Component>();
            Engine.building = added;
            try
            {
                builder();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.building = null;
            }
            foreach (var component in added)
                if (!component.destroyed) Placeholders.Fill(component);
            foreach (var root in Engine.objects.Where(g => g.transform.parent == null).ToArray())
                Engine.Refresh(root);
        }
    }
}
