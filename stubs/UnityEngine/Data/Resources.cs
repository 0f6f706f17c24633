// Stand-in for Unity's UnityEngine.Resources: assets under <DataRoot>/Resources, read as
// StandIn/AssetFiles describes (ScriptableObjects from JSON, TextAssets from text files, art as blank
// placeholders). A path loads once; later loads give the same object, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(StandIn.Host.DataRoot, "Resources"); } }

        static string Key(string path, Type type)
        {
            string kind = typeof(TextAsset).IsAssignableFrom(type) ? "text" : StandIn.AssetFiles.IsArt(type) ? type.FullName : "object";
            return kind + "|" + path;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            string key = Key(path, systemTypeInstance);
            Object found;
            if (s_Loaded.TryGetValue(key, out found) && found != null && systemTypeInstance.IsInstanceOfType(found)) return found;
            found = StandIn.AssetFiles.Load(Path.Combine(Root, path), systemTypeInstance);
            if (found != null && !systemTypeInstance.IsInstanceOfType(found)) found = null;
            if (found != null) s_Loaded[key] = found;
            return found;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            List<Object> list = new List<Object>();
            foreach (string rel in StandIn.AssetFiles.List(Path.Combine(Root, path)))
            {
                Object o = Load(path.Length == 0 ? rel : path + "/" + rel, systemTypeInstance);
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }

        /// <summary>
        /// This stub only drops the cache entries that point to the asset, and the object itself
        /// stays usable. A later Load then builds a new object. Unity instead frees the asset's
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, Object> e in s_Loaded)
                if (ReferenceEquals(e.Value, assetToUnload)) keys.Add(e.Key);
            foreach (string k in keys) s_Loaded.Remove(k);
        }

        /// <summary>
        /// This stub finishes at once and unloads nothing, whereas Unity frees unreferenced assets
        /// in the background before the operation completes.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.StandInFinish();
            return op;
        }

        internal static void Reset() { s_Loaded.Clear(); }
    }
}
