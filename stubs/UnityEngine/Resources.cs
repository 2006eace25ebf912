// Stand-in for UnityEngine.Resources: text assets read from the Resources folder next to the program, blank art named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((type, path), out var hit)) return hit;
            Object asset = null;
            // Only text assets come from disk; a GameObject or Component type always gives null
            // here, where Unity would load a prefab saved at that path.
            if (type == typeof(TextAsset))
            {
                var file = new[] { ".json", ".txt", ".bytes" }.Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
                if (file != null) asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            else if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
                asset = Blank(type, Path.GetFileName(path));
            if (asset != null) loaded[(type, path)] = asset;
            return asset;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) => EngineLoop.All(type).ToArray();

        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(Sprite)) return new Sprite { name = name }.Blank();
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        internal static void Reset() => loaded.Clear();
    }
}
