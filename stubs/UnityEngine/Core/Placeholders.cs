// Stand-in for the scene and prefab content of the Unity engine (UnityEngine): missing content is a blank placeholder.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        // Each null serialized GameObject or component field gets a child GameObject named after the field,
        // carrying that component; a field whose type is an owner up the chain reuses that owner.
        internal static void Fill(Component component) => Fill(component, component, new List<Component> { component }, 0);

        private static void Fill(object target, Component host, List<Component> chain, int depth)
        {
            foreach (FieldInfo field in Serialization.Fields(target.GetType()))
            {
                System.Type type = field.FieldType;
                object value = field.GetValue(target);
                if (value != null || type.IsValueType) continue;
                if (Serialization.IsSceneObject(type))
                {
                    Component owner = chain.FirstOrDefault(type.IsInstanceOfType);
                    field.SetValue(target, owner ?? Make(type, field.Name, host, chain));
                }
                else if (Serialization.IsSerializableClass(type) && depth < 8)
                {
                    object instance = Serialization.Create(type);
                    if (instance == null) continue;
                    field.SetValue(target, instance);
                    Fill(instance, host, chain, depth + 1);
                }
                else
                {
                    value = Serialization.Default(type, field.Name);
                    if (value != null) field.SetValue(target, value);
                }
            }
        }

        private static Object Make(System.Type type, string name, Component host, List<Component> chain)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(host.transform, false);
            if (type == typeof(GameObject)) return gameObject;
            if (typeof(Transform).IsAssignableFrom(type)) return gameObject.transform;
            var component = (Component)Serialization.Create(type);
            gameObject.Attach(component);
            Engine.Register(component);
            chain.Add(component);
            Fill(component, component, chain, 0);
            chain.RemoveAt(chain.Count - 1);
            return component;
        }
    }
}
