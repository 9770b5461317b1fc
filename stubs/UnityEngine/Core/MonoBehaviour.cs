// Stand-in for the Unity engine's MonoBehaviour (UnityEngine).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!this.gameObject.activeInHierarchy || this.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + this.name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            for (var type = this.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (method != null && typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
                    return this.StartCoroutine((IEnumerator)method.Invoke(this, null));
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + this.GetType().Name);
            return null;
        }
    }
}
