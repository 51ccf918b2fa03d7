// Stand-in for UnityEngine.Resources: reads the files under Resources/ next to the game (copied from src/Assets/Resources):
// text as TextAsset, JSON as ScriptableObject values, GameObject specs or another asset's field values (e.g. a sprite
// atlas's sprite names); art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.FullName;
            if (cache.TryGetValue(key, out Object cached) && cached) return cached;
            Object loaded = LoadUncached(path, type);
            if (loaded != null) cache[key] = loaded;
            return loaded;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(SceneData.ResourcesRoot, path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(SceneData.ResourcesRoot, f), null).Replace('\\', '/'))
                .Distinct()
                .OrderBy(p => p, StringComparer.Ordinal)
                .Select(Load<T>)
                .Where(o => o != null)
                .ToArray();
        }

        /// <summary>
        /// Unloads nothing and returns an operation that is already complete, unlike Unity, which
        /// frees assets that are no longer referenced and finishes later; objects in the load cache
        /// stay cached.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void ClearCache() => cache.Clear();

        private static Object LoadUncached(string path, Type type)
        {
            string file = FindFile(path);
            string name = Path.GetFileName(path);
            bool isJson = file != null && file.EndsWith(".json", StringComparison.OrdinalIgnoreCase);
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null && !isJson))
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name };
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (!isJson) return null;
                GameObject go = SceneData.CreateAssetObject(JObject.Parse(File.ReadAllText(file)), name);
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || (type == typeof(Object) && isJson))
            {
                if (!isJson) return null;
                JObject values = JObject.Parse(File.ReadAllText(file));
                if (type == typeof(Object) && values["$type"] == null) return new TextAsset(File.ReadAllText(file)) { name = name };
                return SceneData.CreateScriptableObject(type, values, name);
            }
            if (type.IsAbstract || type == typeof(Object)) return null;
            if (isJson) return SceneData.CreateAsset(type, JObject.Parse(File.ReadAllText(file)), name);
            // Even when the path has no file at all, a type that is not abstract still comes back
            // as a blank object named after the path, whereas Unity's Resources.Load returns null
            // for a missing asset.
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(SceneData.ResourcesRoot, path);
            string folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder)) return null;
            return Directory.GetFiles(folder, Path.GetFileName(full) + ".*").OrderBy(f => f.EndsWith(".json") ? 0 : 1).FirstOrDefault();
        }
    }
}
