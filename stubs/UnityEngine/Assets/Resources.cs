// Stand-in for UnityEngine's Resources, TextAsset and AssetBundle (engine not available outside Unity; assets are files in the Resources folder beside the game assembly).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        private TextAsset(byte[] bytes) { _bytes = bytes; }

        public string text
        {
            get
            {
                using (var r = new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true)) return r.ReadToEnd();
            }
        }

        internal static TextAsset FromFile(string file) => new TextAsset(File.ReadAllBytes(file));
    }

    public class AssetBundle : Object { }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>
        /// Only text assets and ScriptableObjects filled from a .json file are made; any other type
        /// gives null, where Unity loads the asset it finds. Results are cached by path and type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var key = (path.Replace('\\', '/'), systemTypeInstance);
            if (s_Loaded.TryGetValue(key, out var cached) && cached != null) return cached;
            var full = Path.Combine(Root, key.Item1);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                Object asset = null;
                if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                    asset = TextAsset.FromFile(file);
                else if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                {
                    var so = ScriptableObject.CreateInstance(systemTypeInstance);
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                    asset = so;
                }
                if (asset == null) continue;
                asset.name = Path.GetFileNameWithoutExtension(file);
                s_Loaded[key] = asset;
                return asset;
            }
            return null;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var o in Object.s_All)
                if (o is T t && t != null) found.Add(t);
            return found.ToArray();
        }

        /// <summary>
        /// Unloads nothing and keeps the cache, where Unity frees unused assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}
