// Stand-in for the Unity engine's Instantiate (UnityEngine): clones a GameObject tree with its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        // The game instantiates GameObjects only.
        internal static Object Clone(Object original)
        {
            // Only a GameObject can be cloned in this stub: any other Object fails this cast,
            // while Unity's Instantiate also clones components and assets.
            var source = (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform))
                    foreach (FieldInfo field in Serialization.Fields(from.GetType(), true))
                        if (TryCopy(field.GetValue(from), field.FieldType, map, out object value)) field.SetValue(pair.Value, value);
            root.name = source.name + "(Clone)";
            Engine.Refresh(root);
            return root;
        }

        // The copy stays inactive while it is built, so nothing in it wakes up before its fields are copied.
        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { active = false };
            map[source] = copy;
            var from = (RectTransform)source.transform;
            var to = (RectTransform)copy.transform;
            map[from] = to;
            // Anchors are not copied here, unlike Unity, which copies the whole RectTransform into
            // the clone.
            to.localScale = from.localScale;
            to.anchoredPosition = from.anchoredPosition;
            to.sizeDelta = from.sizeDelta;
            to.pivot = from.pivot;
            foreach (var component in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var clone = (Component)Serialization.Create(component.GetType());
                copy.Attach(clone);
                Engine.Register(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            copy.active = source.active;
            return copy;
        }

        // A serialized value as Unity copies it: references into the cloned tree re-pointed, other references kept,
        // collections and [Serializable] values copied deeply. Other kinds are not serialized: false.
        private static bool TryCopy(object value, Type type, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value == null || type.IsValueType || value is string) return true;
            if (value is Object obj)
            {
                if (map.TryGetValue(obj, out object mapped)) copy = mapped;
                return true;
            }
            if (value is Array array)
            {
                Type elementType = type.GetElementType();
                var result = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopy(array.GetValue(i), elementType, map, out object element)) result.SetValue(element, i);
                copy = result;
                return true;
            }
            if (Serialization.IsList(value.GetType()))
            {
                Type elementType = value.GetType().GetGenericArguments()[0];
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                    result.Add(TryCopy(item, elementType, map, out object element) ? element : null);
                copy = result;
                return true;
            }
            if (Serialization.IsSerializableClass(value.GetType()))
            {
                object result = Serialization.Create(value.GetType());
                foreach (FieldInfo field in Serialization.Fields(value.GetType()))
                    if (TryCopy(field.GetValue(value), field.FieldType, map, out object fieldValue)) field.SetValue(result, fieldValue);
                copy = result;
                return true;
            }
            return false;
        }
    }
}
