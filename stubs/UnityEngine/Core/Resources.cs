// Stand-in for the Unity engine's Resources (UnityEngine): ScriptableObject assets are JSON files under the
// build output's Resources folder, one per asset: Resources/<TypeName>/<AssetName>.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static List<(string path, Object asset)> assets;

        private static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object[] LoadAll(string path)
        {
            EnsureLoaded();
            // Matches any path that starts with the given text, ignoring case, so "Item" also
            // picks "Items/…". Unity's LoadAll takes a folder or file path.
            return assets.Where(a => a.path.StartsWith(path, StringComparison.OrdinalIgnoreCase)).Select(a => a.asset).ToArray();
        }

        // An asset by "<TypeName>/<Name>" or by name; missing art or audio is a blank object named after the path.
        public static T Load<T>(string path) where T : Object
        {
            EnsureLoaded();
            // Accepts the full "<TypeName>/<Name>" key or the bare asset name here. Unity's Load
            // takes only a path relative to a Resources folder.
            var found = assets.FirstOrDefault(a => a.asset is T && (a.path.Equals(path, StringComparison.OrdinalIgnoreCase) || a.asset.name == path)).asset;
            if (found != null) return (T)found;
            // Unity's Load returns null for any path it cannot find; here only types that are not
            // assets keep that result.
            if (!Serialization.IsAsset(typeof(T))) return null;
            var blank = (T)Serialization.Create(typeof(T));
            blank.name = path;
            return blank;
        }

        // The loaded assets of a type.
        public static Object[] FindObjectsOfTypeAll(Type type) =>
            (assets?.Select(a => a.asset) ?? Enumerable.Empty<Object>()).Where(type.IsInstanceOfType).ToArray();

        private static void EnsureLoaded()
        {
            if (assets != null) return;
            assets = new List<(string, Object)>();
            if (!Directory.Exists(Folder)) return;
            try { Assembly.Load("Game"); } catch (IOException) { }
            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(TypesOf)
                .Where(t => typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract)
                .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            var references = new List<Action>();
            foreach (string file in Directory.GetFiles(Folder, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string typeName = Path.GetFileName(Path.GetDirectoryName(file));
                string name = Path.GetFileNameWithoutExtension(file);
                if (!types.TryGetValue(typeName, out Type type))
                {
                    Debug.LogError("Resources: no ScriptableObject type '" + typeName + "' for " + file);
                    continue;
                }
                try
                {
                    var asset = (Object)Serialization.Create(type);
                    asset.name = name;
                    Populate(asset, JObject.Parse(File.ReadAllText(file)), references, typeName + "/" + name);
                    assets.Add((typeName + "/" + name, asset));
                }
                catch (Exception e)
                {
                    Debug.LogError("Resources: bad asset file " + file + ": " + e.Message);
                }
            }
            foreach (Action resolve in references) resolve();
        }

        private static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        // Serialized fields from JSON as Unity stores them; absent ones get Unity's defaults.
        private static void Populate(object target, JObject json, List<Action> references, string where)
        {
            foreach (FieldInfo field in Serialization.Fields(target.GetType()))
            {
                JToken token = json[field.Name];
                if (token == null || token.Type == JTokenType.Null)
                {
                    if (field.GetValue(target) == null && !typeof(Object).IsAssignableFrom(field.FieldType))
                        field.SetValue(target, Serialization.Default(field.FieldType, field.Name));
                    continue;
                }
                try
                {
                    Read(token, field.FieldType, v => field.SetValue(target, v), references, where + "." + field.Name);
                }
                catch (Exception e)
                {
                    Debug.LogError("Resources: bad value for " + where + "." + field.Name + ": " + e.Message);
                }
            }
        }

        private static void Read(JToken token, Type type, Action<object> set, List<Action> references, string where)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                string name = (string)token;
                if (!string.IsNullOrEmpty(name)) references.Add(() => set(Resolve(type, name, where)));
            }
            else if (type.IsArray || Serialization.IsList(type))
            {
                Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = (JArray)token;
                IList list = type.IsArray ? Array.CreateInstance(elementType, items.Count) : (IList)Activator.CreateInstance(type);
                object blank = elementType.IsValueType ? Activator.CreateInstance(elementType) : null;
                for (int i = 0; i < items.Count; i++)
                {
                    if (!type.IsArray) list.Add(blank);
                    int index = i;
                    Read(items[i], elementType, v => list[index] = v, references, where + "[" + i + "]");
                }
                set(list);
            }
            else if (Serialization.IsSerializableClass(type))
            {
                object value = Serialization.Create(type);
                Populate(value, (JObject)token, references, where);
                set(value);
            }
            else if (type.IsEnum && token.Type == JTokenType.String)
            {
                set(Enum.Parse(type, (string)token));
            }
            else
            {
                set(token.ToObject(type));
            }
        }

        private static Object Resolve(Type type, string name, string where)
        {
            var found = assets.FirstOrDefault(a => type.IsInstanceOfType(a.asset) && a.asset.name == name).asset;
            if (found != null) return found;
            if (Serialization.IsAsset(type))
            {
                var blank = (Object)Serialization.Create(type);
                blank.name = name;
                return blank;
            }
            Debug.LogError("Resources: unresolved reference '" + name + "' (" + type.Name + ") in " + where);
            return null;
        }
    }
}
