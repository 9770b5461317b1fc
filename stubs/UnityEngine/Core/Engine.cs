// Stand-in for the Unity engine's player loop (UnityEngine): object registry, messages, frames and destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<(Object obj, float due)> timedDestroy = new List<(Object obj, float due)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // Components added while a scene builder runs; they wake up when it returns.
        internal static List<Component> building;

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour behaviour) behaviours.Add(behaviour);
        }

        internal static void Added(Component component)
        {
            Register(component);
            if (building != null)
            {
                building.Add(component);
                return;
            }
            Placeholders.Fill(component);
            Refresh(component.gameObject);
        }

        // Brings the callbacks of a GameObject and its children in line with their active and enabled state.
        internal static void Refresh(GameObject gameObject)
        {
            if (building != null || gameObject.destroyed) return;
            foreach (var component in gameObject.components.ToArray())
                if (component is MonoBehaviour behaviour) RefreshBehaviour(behaviour);
            foreach (Transform child in gameObject.transform) Refresh(child.gameObject);
        }

        internal static void RefreshBehaviour(MonoBehaviour behaviour)
        {
            if (building != null || behaviour.destroyed) return;
            if (behaviour.gameObject.activeInHierarchy && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            bool live = behaviour.gameObject.activeInHierarchy && behaviour.enabled && !behaviour.destroyed;
            if (live && !behaviour.onEnableCalled)
            {
                behaviour.onEnableCalled = true;
                Send(behaviour, "OnEnable");
            }
            else if (!live && behaviour.onEnableCalled)
            {
                behaviour.onEnableCalled = false;
                Send(behaviour, "OnDisable");
            }
            if (!behaviour.gameObject.activeInHierarchy) Coroutines.StopAll(behaviour);
        }

        internal static void Frame()
        {
            RunStarts();
            // FixedUpdate runs exactly once per frame in this stub, whatever deltaTime is, unlike
            // Unity, which calls it zero or more times per frame to keep a fixed timestep.
            Each("FixedUpdate");
            Each("Update");
            Coroutines.Resume(false);
            Animator.Advance();
            Each("LateUpdate");
            Coroutines.Resume(true);
            foreach (var timed in timedDestroy.Where(t => t.due <= Time.time).ToArray())
            {
                timedDestroy.Remove(timed);
                Destroy(timed.obj);
            }
            FlushDestroys();
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var behaviour in behaviours.ToArray())
                {
                    if (behaviour.started || !behaviour.onEnableCalled || behaviour.destroyed) continue;
                    behaviour.started = any = true;
                    // A Start that returns IEnumerator is only called here, so none of its body
                    // runs, unlike Unity, which runs such a Start as a coroutine.
                    Send(behaviour, "Start");
                }
            }
        }

        private static void Each(string message)
        {
            foreach (var behaviour in behaviours.ToArray())
                if (behaviour.started && behaviour.onEnableCalled && !behaviour.destroyed) Send(behaviour, message);
        }

        // Sends a message to every behaviour on an active GameObject.
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var behaviour in behaviours.ToArray())
                if (behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy) Send(behaviour, message, args);
        }

        // Calls a Unity message by name, public or private, as the engine does; an exception is logged.
        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                Type[] parameters = args.Select(a => a.GetType()).ToArray();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static IEnumerable<Object> FindActive(Type type)
        {
            foreach (var gameObject in objects.ToArray())
            {
                if (!gameObject.activeInHierarchy) continue;
                foreach (var component in gameObject.components)
                    if (type.IsInstanceOfType(component) && !component.destroyed) yield return component;
            }
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.destroyed || pendingDestroy.Contains(obj)) return;
            pendingDestroy.Add(obj);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (delay <= 0f) Destroy(obj);
            else timedDestroy.Add((obj, Time.time + delay));
        }

        internal static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var obj in list) DestroyNow(obj);
            }
        }

        // The game destroys GameObjects, and the materials that it made, which hold nothing here to end.
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || !(obj is GameObject gameObject)) return;
            var tree = gameObject.Descendants(false).ToList();
            foreach (var g in tree)
                foreach (var component in g.components.ToArray())
                    End(component);
            foreach (var g in tree)
            {
                g.destroyed = true;
                objects.Remove(g);
            }
            gameObject.transform.parent?.children.Remove(gameObject.transform);
        }

        private static void End(Component component)
        {
            if (component is MonoBehaviour behaviour && !behaviour.destroyed)
            {
                Coroutines.StopAll(behaviour);
                if (behaviour.onEnableCalled)
                {
                    behaviour.onEnableCalled = false;
                    Send(behaviour, "OnDisable");
                }
                if (behaviour.awoken) Send(behaviour, "OnDestroy");
                behaviours.Remove(behaviour);
            }
            component.destroyed = true;
        }

        // Ends every object at once, with OnDisable/OnDestroy unless silent.
        internal static void DestroyAll(bool silent)
        {
            if (silent)
            {
                foreach (var gameObject in objects)
                {
                    gameObject.destroyed = true;
                    foreach (var component in gameObject.components) component.destroyed = true;
                }
                objects.Clear();
                behaviours.Clear();
            }
            else
            {
                foreach (var gameObject in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(gameObject);
            }
            pendingDestroy.Clear();
            timedDestroy.Clear();
        }
    }
}
