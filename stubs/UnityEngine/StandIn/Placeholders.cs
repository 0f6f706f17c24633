// Stand-in engine: placeholders for what Unity would take from scene and prefab data, which does not exist
// here. When the host builds a scene root or a prefab, each null serialized field of a Unity object type
// gets a blank object of the declared type, a few levels deep (Host.PlaceholderDepth; the last level gets
// only transforms and blank assets): a component that the object or a parent of it holds, if of that type
// (not for a "prefab" field); else a GameObject or a component on a new child GameObject (or on a prefab
// when the field's name says "prefab"), a ScriptableObject, a blank asset. A prefab or an asset holds no
// scene singleton. Lists stay empty. A placeholder GameObject asked for a component it lacks adds a blank
// one (not one it held and had destroyed). Named(...) gives the blank asset a data file names (cached per
// type and name), or, while a prefab data file is read, the child its "$children" built from that path.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Placeholders
    {
        static readonly Dictionary<string, Object> s_Named = new Dictionary<string, Object>();

        // While a prefab data file is read: its "$children" by the paths that name them.
        internal static Dictionary<string, GameObject> s_Children;

        internal static void Reset() { s_Named.Clear(); }

        // Fills target (a component, a ScriptableObject or a [Serializable] value inside one) at the given depth.
        internal static void Fill(object target, GameObject owner, int depth)
        {
            Fill(target, owner, depth, 0, null);
        }

        // As above, but the fields a data file sets to null (None, in Unity's terms) stay empty, nested ones too.
        internal static void Fill(object target, GameObject owner, int depth, ICollection<string> givenNull)
        {
            Fill(target, owner, depth, 0, givenNull);
        }

        static void Fill(object target, GameObject owner, int depth, int nesting, ICollection<string> givenNull = null)
        {
            if (target == null || depth > Host.PlaceholderDepth) return;
            // The last level gets only what fills nothing further: its transforms and blank assets.
            bool leavesOnly = depth == Host.PlaceholderDepth;
            Engine.Suspend();
            try
            {
                foreach (FieldInfo f in SerializedFields.Get(target.GetType()))
                {
                    Type t = f.FieldType;
                    if (givenNull != null && givenNull.Contains(f.Name)) continue;
                    if (typeof(Object).IsAssignableFrom(t))
                    {
                        if ((Object)f.GetValue(target) != null) continue;
                        if (leavesOnly && !typeof(Transform).IsAssignableFrom(t)
                            && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || typeof(ScriptableObject).IsAssignableFrom(t))) continue;
                        Object made = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) < 0 ? Enclosing(owner, t, target) : null;
                        if (made == null) made = Make(t, f.Name, owner, depth + 1);
                        if (made != null) f.SetValue(target, made);
                    }
                    else if (nesting < 3 && t.IsClass && t != typeof(string) && !t.IsArray && !SerializedFields.IsList(t))
                    {
                        Fill(f.GetValue(target), owner, depth, nesting + 1, Under(givenNull, f.Name));
                    }
                }
            }
            finally
            {
                Engine.Resume();
            }
        }

        // The fields inside a [Serializable] field that a data file sets to null (given as "field.name").
        static List<string> Under(ICollection<string> givenNull, string field)
        {
            if (givenNull == null) return null;
            List<string> under = new List<string>();
            foreach (string name in givenNull)
                if (name.StartsWith(field + ".", StringComparison.Ordinal)) under.Add(name.Substring(field.Length + 1));
            return under;
        }

        // A field of a component type that the object itself or one of its parents holds refers to that
        // component, as a child's reference to its window does in a prefab (not the field's own holder).
        static Component Enclosing(GameObject owner, Type t, object holder)
        {
            if (!typeof(Component).IsAssignableFrom(t)) return null;
            for (Transform tr = owner == null ? null : owner.m_Transform; tr != null; tr = tr.parent)
                foreach (Component c in tr.gameObject.m_Components)
                    if (c != holder && t.IsInstanceOfType(c) && !(c is Transform)) return c;
            return null;
        }

        static bool IsSingleton(Type t)
        {
            const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.IgnoreCase;
            return t.GetProperty("Instance", statics) != null || t.GetField("instance", statics) != null;
        }

        static Object Make(Type t, string name, GameObject owner, int depth)
        {
            bool prefab = owner == null || name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            if (t == typeof(GameObject)) return NewGameObject(name, owner, depth, prefab, false);
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t == typeof(TMPro.TMP_Text)) t = typeof(TMPro.TextMeshProUGUI); // what a UI prefab holds there
                if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
                // A scene singleton (a camera controller, a manager: a type with a static Instance) is not held
                // by a prefab or an asset, nor made twice in a scene: the field stays empty, as in Unity, and the
                // game finds the live one itself.
                bool inAsset = owner == null || owner.m_Transform.root.m_GameObject.m_IsAsset;
                if (IsSingleton(t) && (inAsset || Object.FindObjectOfType(t) != null)) return null;
                GameObject go = NewGameObject(name, owner, depth, prefab, t == typeof(RectTransform));
                if (typeof(Transform).IsAssignableFrom(t)) return go.m_Transform;
                Component c = Engine.AddComponent(go, t);
                Fill(c, go, depth);
                return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                ScriptableObject so = Engine.CreateScriptableObject(t, name);
                Fill(so, null, depth);
                Engine.AwakeScriptableObject(so);
                return so;
            }
            return Blank(t, name);
        }

        static GameObject NewGameObject(string name, GameObject owner, int depth, bool asset, bool rect)
        {
            rect |= owner != null && owner.m_Transform is RectTransform;
            GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.m_PlaceholderDepth = depth;
            if (asset) Engine.MakeAsset(go);
            else Engine.SetParent(go.m_Transform, owner.m_Transform, false);
            return go;
        }

        // A placeholder GameObject asked for a component it lacks: the missing prefab would have held it.
        internal static Component AddMissing(GameObject go, Type type)
        {
            if (go.m_DestroyedTypes != null && go.m_DestroyedTypes.Exists(type.IsAssignableFrom)) return null; // destroyed, not missing
            if (go.m_PlaceholderDepth < 0 || go.m_Destroyed || type.IsAbstract || type.IsInterface
                || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type)) return null;
            Engine.Suspend();
            try
            {
                Component c = Engine.AddComponent(go, type);
                if (c != null) Fill(c, go, go.m_PlaceholderDepth);
                return c;
            }
            finally
            {
                Engine.Resume();
            }
        }

        // A root object the host builds (a scene root or a test's object): its fields get placeholders.
        internal static GameObject CreateRoot(string name, Type[] components, bool asset)
        {
            Engine.Suspend();
            try
            {
                bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
                GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
                go.m_PlaceholderDepth = 0;
                if (asset) Engine.MakeAsset(go);
                foreach (Type t in components)
                {
                    if (typeof(Transform).IsAssignableFrom(t)) continue;
                    Component c = Engine.AddComponent(go, t);
                    Fill(c, go, 0);
                }
                return go;
            }
            finally
            {
                Engine.Resume();
            }
        }

        // The blank asset a data file names. For a GameObject or a component type, a prefab: the name is the
        // class name of the component it holds (a GameObject of another name holds nothing, and fills as asked), or the
        // Resources path of a prefab data file (which a field of type Object may name too).
        internal static Object Named(Type t, string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            GameObject child;
            if (s_Children != null && (t == typeof(GameObject) || t == typeof(Object) || typeof(Component).IsAssignableFrom(t)) && s_Children.TryGetValue(name, out child))
                return t == typeof(GameObject) || t == typeof(Object) ? child : AssetFiles.Early(child, t) ?? child.GetComponent(t);
            string key = t.FullName + "|" + name;
            Object found;
            if (s_Named.TryGetValue(key, out found) && found != null) return found;
            Object made;
            if ((t == typeof(GameObject) || t == typeof(Object) || typeof(Component).IsAssignableFrom(t)) && AssetFiles.HasPrefab(name))
                made = Resources.Load(name, t); // a prefab with a data file, Resources/<name>.prefab.json
            else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                Type ct = TypeFinder.Find(name, typeof(Component));
                if (ct != null && (ct.IsAbstract || !t.IsAssignableFrom(ct) && t != typeof(GameObject))) ct = null;
                if (ct == null && t != typeof(GameObject) && !t.IsAbstract) ct = t;
                GameObject go = CreateRoot(name, ct == null ? Type.EmptyTypes : new[] { ct }, true);
                made = t == typeof(GameObject) ? go : ct == null ? null : go.GetComponent(ct);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                made = Resources.Load(name, t);
                if (made == null && !t.IsAbstract) made = Make(t, name, null, 0);
            }
            else made = AssetFiles.HasArtData(name) ? Resources.Load(name, t) : Blank(t, name);
            if (made != null) s_Named[key] = made;
            return made;
        }

        // A blank engine asset (Sprite, Texture2D, AudioClip, Material...) of that name.
        internal static Object Blank(Type t, string name)
        {
            if (t.IsAbstract || t.IsInterface) return null;
            Object o = SerializedFields.NewInstance(t) as Object;
            if (o == null)
            {
                ConstructorInfo best = null;
                foreach (ConstructorInfo c in t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (best == null || c.GetParameters().Length < best.GetParameters().Length) best = c;
                if (best == null) return null;
                ParameterInfo[] ps = best.GetParameters();
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
                try
                {
                    o = best.Invoke(args) as Object;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            if (o != null) o.name = name;
            return o;
        }
    }
}
