// Stand-in for Unity's UnityEngine.AssetBundle, AssetBundleRequest and AssetBundleCreateRequest. A bundle is a
// folder (e.g. <DataRoot>/StreamingAssets/AssetBundles/<name>); its assets are read as StandIn/AssetFiles
// describes. Asset names match by their path inside the folder (without data extensions, any case) or by their
// file name alone. Scene paths are the folder's "*.unity" marker files.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        readonly string m_Folder;
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

        AssetBundle(string folder)
        {
            m_Folder = folder;
            name = Path.GetFileName(folder.TrimEnd('/', '\\'));
        }

        static string LocalPath(string pathOrUrl)
        {
            if (pathOrUrl == null) return null;
            if (pathOrUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                return new Uri(pathOrUrl).LocalPath;
            return pathOrUrl;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            string folder = LocalPath(path);
            if (folder == null || !Directory.Exists(folder))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            folder = Path.GetFullPath(folder);
            foreach (AssetBundle b in s_Loaded)
                if (b.m_Folder == folder)
                {
                    Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                    return null;
                }
            AssetBundle bundle = new AssetBundle(folder);
            s_Loaded.Add(bundle);
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            request.StandInDriveBy(() =>
            {
                request.m_Bundle = LoadFromFile(path);
                return true;
            });
            return request;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in s_Loaded.ToArray()) b.Unload(unloadAllObjects);
        }

        string Resolve(string assetName)
        {
            List<string> all = StandIn.AssetFiles.List(m_Folder);
            string wanted = assetName.Replace('\\', '/').Trim('/');
            foreach (string rel in all)
                if (string.Equals(rel, wanted, StringComparison.OrdinalIgnoreCase)) return rel;
            string wantedShort = ShortName(wanted);
            foreach (string rel in all)
                if (string.Equals(ShortName(rel), wantedShort, StringComparison.OrdinalIgnoreCase)) return rel;
            return null;
        }

        static string ShortName(string rel)
        {
            string n = rel.Substring(rel.LastIndexOf('/') + 1);
            int dot = n.IndexOf('.');
            return dot > 0 ? n.Substring(0, dot) : n;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            // A null or empty name gives null in this stub, where Unity's LoadAsset throws.
            if (m_Destroyed || string.IsNullOrEmpty(name)) return null;
            string rel = Resolve(name);
            // A name that matches no file still goes on to AssetFiles.Load under the name's last
            // part, for any type but TextAsset, ScriptableObject and Object, and that builds a
            // placeholder; Unity gives null for an asset the bundle does not hold.
            if (rel == null && !StandIn.AssetFiles.IsArt(type)) return null;
            string key = (rel ?? name) + "|" + type.FullName;
            Object found;
            if (m_Assets.TryGetValue(key, out found) && found != null) return found;
            found = StandIn.AssetFiles.Load(Path.Combine(m_Folder, rel ?? ShortName(name)), type);
            if (found != null && !type.IsInstanceOfType(found)) found = null;
            if (found != null) m_Assets[key] = found;
            return found;
        }

        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request.StandInDriveBy(() =>
            {
                request.m_Asset = LoadAsset(name, type);
                request.m_All = request.m_Asset == null ? new Object[0] : new[] { request.m_Asset };
                return true;
            });
            return request;
        }

        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }

        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAllAssets(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        public Object[] LoadAllAssets(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (string rel in StandIn.AssetFiles.List(m_Folder))
            {
                if (rel.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)) continue;
                Object o = LoadAsset(rel, type);
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }

        public string[] GetAllAssetNames()
        {
            List<string> names = StandIn.AssetFiles.List(m_Folder);
            names.RemoveAll(n => n.EndsWith(".unity", StringComparison.OrdinalIgnoreCase));
            return names.ConvertAll(n => n.ToLowerInvariant()).ToArray();
        }

        public string[] GetAllScenePaths()
        {
            List<string> names = StandIn.AssetFiles.List(m_Folder);
            names.RemoveAll(n => !n.EndsWith(".unity", StringComparison.OrdinalIgnoreCase));
            return names.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Assets.Values) StandIn.Engine.DestroyNow(o);
            m_Assets.Clear();
            s_Loaded.Remove(this);
            m_Destroyed = true;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        internal Object[] m_All = new Object[0];
        public Object asset { get { return m_Asset; } }
        public Object[] allAssets { get { return m_All; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle { get { return m_Bundle; } }
    }
}
