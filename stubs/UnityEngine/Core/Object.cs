// Stand-in for the Unity engine's Object base class (UnityEngine).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;

        internal bool destroyed;

        public string name
        {
            get => this is Component c && (object)c.gameObject != null ? c.gameObject.name : this.objectName;
            set
            {
                if (this is Component c && (object)c.gameObject != null) c.gameObject.name = value;
                else this.objectName = value;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        /// <summary>
        /// In this stub a component passed here, with or without a delay, stays in place, since
        /// only GameObjects are ended; Unity removes the component and calls its OnDisable and
        /// OnDestroy.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => Engine.FindActive(type).FirstOrDefault();

        public override string ToString() => (this.name ?? "") + " (" + this.GetType().FullName + ")";

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object exists) => exists != null;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    }
}
