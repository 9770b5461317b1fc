// Stand-in for the Unity engine's Transform (UnityEngine): hierarchy, sibling order and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Transform parent => this.parentTransform;

        /// <summary>
        /// Ignores worldPositionStays here. Unity, when it is true, adjusts local position,
        /// rotation and scale so the world ones stay unchanged.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, this.parentTransform)) return;
            this.parentTransform?.children.Remove(this);
            this.parentTransform = parent;
            parent?.children.Add(this);
            Engine.Refresh(this.gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (this.parentTransform == null) return;
            var siblings = this.parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling() => this.SetSiblingIndex(0);

        // Enumerates a snapshot, so children may be moved or destroyed meanwhile.
        public IEnumerator GetEnumerator() => this.children.ToArray().GetEnumerator();
    }
}
