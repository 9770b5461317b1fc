// Stand-in for the Unity engine's GameObject (UnityEngine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            this.transform = new RectTransform();
            this.Attach(this.transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf => this.active;

        public bool activeInHierarchy => this.active && !this.destroyed && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (this.active == value) return;
            this.active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)this.AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            this.Attach(component);
            Engine.Added(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            this.components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (var c in this.components)
                if (c is T t && !c.destroyed) return t;
            // Where no live component matches, this stub adds a new one through AddBlank, unlike
            // Unity, which returns null.
            return AddBlank<T>(this);
        }

        public T GetComponentInChildren<T>()
        {
            foreach (var c in this.Descendants(true).SelectMany(g => g.components))
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponentsInChildren<T>() =>
            this.Descendants(true).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();

        // This object, then its active descendants depth first (all of them with activeOnly false).
        internal IEnumerable<GameObject> Descendants(bool activeOnly)
        {
            yield return this;
            foreach (Transform child in this.transform)
                if (!activeOnly || child.gameObject.activeInHierarchy)
                    foreach (var g in child.gameObject.Descendants(activeOnly))
                        yield return g;
        }

        // A missing component is a blank one (missing scene content), when T can be made.
        private static T AddBlank<T>(GameObject target)
        {
            Type type = typeof(T);
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type)) return default;
            return (T)(object)target.AddComponent(type);
        }
    }
}
