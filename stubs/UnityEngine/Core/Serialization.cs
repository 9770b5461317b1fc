// Stand-in for the Unity engine's serialization rules (UnityEngine): which fields are serialized and their defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Public and [SerializeField] instance fields, base classes included; with engineFields, every field
        // that the engine's own components declare (their state is serialized by the engine itself).
        internal static IEnumerable<FieldInfo> Fields(Type type, bool engineFields = false)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || typeof(Transform).IsAssignableFrom(t)) continue;
                bool engineType = engineFields && t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)) || engineType) yield return field;
                }
            }
        }

        internal static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        // A class that Unity serializes by value: a [Serializable] class of the game or the engine.
        internal static bool IsSerializableClass(Type type) =>
            type.IsClass && !type.IsAbstract && !type.IsGenericType && type.IsSerializable
            && !typeof(Delegate).IsAssignableFrom(type) && !typeof(Object).IsAssignableFrom(type)
            && type != typeof(string) && !(type.Namespace ?? "").StartsWith("System");

        // An asset: an engine object that is neither scene content nor a ScriptableObject.
        internal static bool IsAsset(Type type) =>
            typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
            && type != typeof(GameObject) && !typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract;

        // Scene content: a GameObject or a component that can be made.
        internal static bool IsSceneObject(Type type) =>
            type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);

        // Unity's value for an absent or null field: empty collections, "", new [Serializable] instances and blank assets.
        internal static object Default(Type type, string name, int depth = 0)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (IsList(type)) return Activator.CreateInstance(type);
            if (IsAsset(type))
            {
                var asset = (Object)Create(type);
                asset.name = name;
                return asset;
            }
            if (IsSerializableClass(type) && depth < 8)
            {
                object value = Create(type);
                if (value != null) FillDefaults(value, depth + 1);
                return value;
            }
            return null;
        }

        internal static void FillDefaults(object target, int depth = 0)
        {
            foreach (FieldInfo field in Fields(target.GetType()))
                if (field.GetValue(target) == null && !field.FieldType.IsValueType)
                {
                    object value = Default(field.FieldType, field.Name, depth);
                    if (value != null) field.SetValue(target, value);
                }
        }

        // An instance made by its parameterless constructor, else by its shortest one with default arguments;
        // null if that one fails on them (the value stays unassigned).
        internal static object Create(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                ?? type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length).First();
            try
            {
                return ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
            }
            catch (TargetInvocationException) when (ctor.GetParameters().Length > 0)
            {
                return null;
            }
        }
    }
}
