// Stand-in for the Unity engine's Component (UnityEngine).
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => this.gameObject.transform;

        public T GetComponent<T>() => this.gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => this.gameObject.GetComponentsInChildren<T>();
    }
}
