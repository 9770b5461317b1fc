// The host's side of the Unity engine stand-in (UnityEngine): what the player does to the engine – frames,
// pause, quit – and a way to find scene objects, for the console host and the tests.
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        // Runs one frame: Time advances, a scene load asked for between frames, Start, FixedUpdate, Update, coroutines,
        // LateUpdate, end-of-frame coroutines, pending Destroys, then a scene load asked for during the frame.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            SceneManager.LoadPending();
            Engine.Frame();
            SceneManager.LoadPending();
        }

        // The app pauses or resumes: OnApplicationPause on every behaviour of an active GameObject.
        public static void Pause(bool paused) => Engine.Broadcast("OnApplicationPause", paused);

        // The app closes: OnApplicationQuit on every behaviour of an active GameObject, then everything is destroyed.
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            Engine.DestroyAll(false);
        }

        // For tests: every object is dropped without callbacks, pending work is cleared and Time starts again.
        // Registered scenes are kept.
        public static void Reset()
        {
            Engine.DestroyAll(true);
            Coroutines.Clear();
            SceneManager.Clear();
            Time.deltaTime = Time.time = 0f;
            Time.frameCount = 0;
        }

        // The components of type T on active GameObjects.
        public static T[] FindAll<T>() where T : Object => Engine.FindActive(typeof(T)).Cast<T>().ToArray();

        // A GameObject by a '/'-separated path of names from a root object, active or not; null if there is none.
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            GameObject current = Engine.objects.FirstOrDefault(g => g.transform.parent == null && g.name == names[0]);
            for (int i = 1; i < names.Length && current != null; i++)
                current = current.transform.children.Select(t => t.gameObject).FirstOrDefault(g => g.name == names[i]);
            return current;
        }
    }
}
