// Stand-in engine (no Unity counterpart as a type): how Resources and AssetBundle read assets from folders.
// An asset at path P (relative to the folder, without extension, or with Unity's extension like ".asset"):
//   TextAsset         the file P.txt/.xml/.json/.bytes/.csv (or P itself)
//   ScriptableObject  the JSON file P.json or P.asset.json: CreateInstance + JsonUtility.FromJsonOverwrite;
//                     a "$type" member names the class when the caller asks for a base class
//   GameObject or a component   P.prefab.json if present: {"ComponentClass": {its fields}, ...} built as a
//                     prefab (a field given as null stays empty, as Unity's None, in a nested value too; "$complete": true: it holds
//                     only these components, none is added when asked for; "$active": false: it is saved inactive; "$children":
//                     [Resources paths of prefab data files] built as its children, which its fields naming those paths refer to,
//                     as a prefab's objects do in Unity, and a field naming P's last part refers to its own object; a child's data
//                     may name the objects of its whole prefab the same way, those built before it, and the components their data gives); else a blank placeholder
//                     prefab named after P's last part (holding the component class of that name if there is
//                     one; a placeholder adds any other component asked of it)
//   any other type (Sprite, Texture2D, AudioClip, Material...)   a blank placeholder of that name, with the
//                     serialized fields its JSON file P.json gives (a sprite's border)
//   no type (Object)  a ScriptableObject JSON with "$type", else a prefab data file, else a text file, else a prefab as above
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.StandIn
{
    internal static class AssetFiles
    {
        static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };

        internal static bool IsArt(Type type)
        {
            return !typeof(TextAsset).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(Object);
        }

        // basePath + one of the extensions; a name given with Unity's ".asset"/".prefab" is tried without it too.
        static string FirstExisting(string basePath, params string[] extensions)
        {
            foreach (string ext in extensions)
                if (File.Exists(basePath + ext)) return basePath + ext;
            foreach (string unityExt in new[] { ".asset", ".prefab" })
                if (basePath.EndsWith(unityExt, StringComparison.OrdinalIgnoreCase))
                    return FirstExisting(basePath.Substring(0, basePath.Length - unityExt.Length), extensions);
            return null;
        }

        static string ShortName(string path)
        {
            string n = path.Replace('\\', '/');
            int slash = n.LastIndexOf('/');
            if (slash >= 0) n = n.Substring(slash + 1);
            int dot = n.IndexOf('.');
            return dot > 0 ? n.Substring(0, dot) : n;
        }

        // Whether Resources holds a prefab data file at this path.
        internal static bool HasPrefab(string resourcesPath)
        {
            return FirstExisting(Path.Combine(Host.DataRoot, "Resources", resourcesPath), ".prefab.json") != null;
        }

        // Loads the asset at basePath (folder + relative path); null when the data is not there.
        internal static Object Load(string basePath, Type type)
        {
            string name = ShortName(basePath);
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                string file = File.Exists(basePath) ? basePath : FirstExisting(basePath, TextExtensions);
                return file == null ? null : new TextAsset(File.ReadAllBytes(file), name);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                string file = FirstExisting(basePath, ".json", ".asset.json");
                if (file != null)
                {
                    Object so = LoadScriptable(file, type, name);
                    if (so != null || type != typeof(Object)) return so;
                }
                if (type != typeof(Object)) return null;
                string prefabFile = FirstExisting(basePath, ".prefab.json");
                if (prefabFile != null) return LoadPrefab(prefabFile, name);
                return Load(basePath, typeof(TextAsset)) ?? Load(basePath, typeof(GameObject));
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string file = FirstExisting(basePath, ".prefab.json");
                GameObject prefab = file != null ? LoadPrefab(file, name) : (GameObject)Placeholders.Named(typeof(GameObject), name);
                if (prefab == null || type == typeof(GameObject)) return prefab;
                return prefab.GetComponent(type);
            }
            Object art = Placeholders.Blank(type, name);
            string settings = FirstExisting(basePath, ".json");
            if (art != null && settings != null) JsonUtility.FromJsonOverwrite(File.ReadAllText(settings), art);
            return art;
        }

        // Whether Resources holds a data file for an art asset at this path.
        internal static bool HasArtData(string resourcesPath)
        {
            return FirstExisting(Path.Combine(Host.DataRoot, "Resources", resourcesPath), ".json") != null;
        }

        static ScriptableObject LoadScriptable(string file, Type type, string name)
        {
            string json = File.ReadAllText(file);
            Type concrete = type;
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                JsonElement t;
                if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("$type", out t))
                {
                    Type named = TypeFinder.Find(t.GetString(), typeof(ScriptableObject));
                    if (named != null && type.IsAssignableFrom(named)) concrete = named;
                }
            }
            if (concrete.IsAbstract || concrete == typeof(ScriptableObject) || concrete == typeof(Object)) return null;
            ScriptableObject so = Engine.CreateScriptableObject(concrete, name);
            JsonUtility.FromJsonOverwrite(json, so);
            Placeholders.Fill(so, null, 0);
            Engine.AwakeScriptableObject(so);
            return so;
        }

        static GameObject LoadPrefab(string file, string name, Dictionary<string, GameObject> tree = null)
        {
            Engine.Suspend();
            try
            {
                GameObject go = Placeholders.CreateRoot(name, Type.EmptyTypes, true);
                Dictionary<string, GameObject> outer = Placeholders.s_Children;
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                try
                {
                    Dictionary<string, GameObject> children = tree ?? new Dictionary<string, GameObject>();
                    children[name] = go;
                    s_Building[go] = doc.RootElement;
                    JsonElement kids;
                    if (doc.RootElement.TryGetProperty("$children", out kids))
                        foreach (JsonElement kid in kids.EnumerateArray())
                        {
                            string kidFile = FirstExisting(Path.Combine(Host.DataRoot, "Resources", kid.GetString()), ".prefab.json");
                            if (kidFile == null) { Debug.LogWarning("Prefab " + file + ": no prefab data " + kid.GetString()); continue; }
                            GameObject child = LoadPrefab(kidFile, ShortName(kid.GetString()), children);
                            Engine.SetParent(child.m_Transform, go.m_Transform, false);
                            children[kid.GetString()] = child;
                        }
                    Placeholders.s_Children = children;
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        if (p.Name == "$children") continue;
                        if (p.Name == "$complete")
                        {
                            // The data lists all it holds: asked for another component, it has none.
                            if (p.Value.ValueKind == JsonValueKind.True) go.m_PlaceholderDepth = -1;
                            continue;
                        }
                        if (p.Name == "$active")
                        {
                            go.SetActive(p.Value.ValueKind != JsonValueKind.False);
                            continue;
                        }
                        Type ct = TypeFinder.Find(p.Name, typeof(Component));
                        if (ct == null || ct.IsAbstract)
                        {
                            Debug.LogWarning("Prefab " + file + ": no component class " + p.Name);
                            continue;
                        }
                        Component c = s_Early.Remove(go.GetInstanceID() + p.Name, out Component early) ? early : Engine.AddComponent(go, ct);
                        if (c == null) continue;
                        List<string> givenNull = new List<string>();
                        if (p.Value.ValueKind == JsonValueKind.Object)
                        {
                            JsonUtility.FromJsonOverwrite(p.Value.GetRawText(), c);
                            NullFields(p.Value, "", givenNull);
                        }
                        Placeholders.Fill(c, go, 0, givenNull);
                    }
                }
                finally
                {
                    Placeholders.s_Children = outer;
                    s_Building.Remove(go);
                }
                return go;
            }
            finally
            {
                Engine.Resume();
            }
        }

        // The prefab objects whose data is being read, and the components a child's data named before their turn.
        static readonly Dictionary<GameObject, JsonElement> s_Building = new Dictionary<GameObject, JsonElement>();
        static readonly Dictionary<string, Component> s_Early = new Dictionary<string, Component>();

        // The component of this type that go's data gives, while go is being built: a child's data names it
        // before go's own components are added (as a prefab's child refers to its window), so it is added now.
        internal static Component Early(GameObject go, Type type)
        {
            JsonElement data;
            if (!s_Building.TryGetValue(go, out data)) return null;
            foreach (Component own in go.m_Components) if (type.IsInstanceOfType(own)) return own;
            foreach (JsonProperty p in data.EnumerateObject())
            {
                Type ct = p.Name.StartsWith("$") ? null : TypeFinder.Find(p.Name, typeof(Component));
                if (ct == null || ct.IsAbstract || !type.IsAssignableFrom(ct)) continue;
                Component c;
                if (!s_Early.TryGetValue(go.GetInstanceID() + p.Name, out c)) s_Early[go.GetInstanceID() + p.Name] = c = Engine.AddComponent(go, ct);
                return c;
            }
            return null;
        }

        // The fields a data object sets to null, those inside a [Serializable] field as "field.name".
        static void NullFields(JsonElement data, string prefix, List<string> givenNull)
        {
            foreach (JsonProperty field in data.EnumerateObject())
                if (field.Value.ValueKind == JsonValueKind.Null) givenNull.Add(prefix + field.Name);
                else if (field.Value.ValueKind == JsonValueKind.Object) NullFields(field.Value, prefix + field.Name + ".", givenNull);
        }

        // The assets under a folder, as relative paths (a data file's ".json" left out: "X.asset.json" is "X.asset").
        internal static List<string> List(string folder)
        {
            List<string> result = new List<string>();
            if (!Directory.Exists(folder)) return result;
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(folder, file).Replace('\\', '/');
                if (rel.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) rel = rel.Substring(0, rel.Length - 5);
                if (!result.Contains(rel)) result.Add(rel);
            }
            result.Sort(StringComparer.Ordinal);
            return result;
        }
    }
}
