// Stand-in engine core (no Unity counterpart as a type): the registry of live GameObjects and scripts, the
// component lifecycle (Awake, OnEnable, OnDisable, OnDestroy), destruction, parenting and finding.
// The frame loop itself is in Host.cs; coroutines and Invoke in Scheduler.cs; scenes in Scenes.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Keeps static registries of GameObjects, MonoBehaviours and ScriptableObjects, and drives the
    /// lifecycle messages through RefreshActivation and RefreshComponent. These compare
    /// activeInHierarchy and enabled against each component's m_Awoken and m_EnabledCalled flags,
    /// so Awake runs once and OnEnable and OnDisable alternate. Suspend and Resume nest as a
    /// counter: while it is above zero, refreshes are queued in s_Pending, and the outermost Resume
    /// replays them in order until none are left. Destroying a GameObject sends OnDisable to its
    /// whole subtree before any OnDestroy, and a delayed Destroy waits in a queue keyed by
    /// Time.time. Most changes bump s_Version, which voids the cached FindObjectOfType answers.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        static readonly List<Object> s_Pending = new List<Object>(); // GameObjects and components, in order
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static int s_Suspend;
        internal static bool s_InFrame;

        // FindObjectOfType answers are kept until anything is added, activated, deactivated, moved or destroyed
        // (singletons look themselves up very often).
        static int s_Version;
        static readonly Dictionary<Type, KeyValuePair<int, Object>> s_FindCache = new Dictionary<Type, KeyValuePair<int, Object>>();

        // ---- creation ----------------------------------------------------------------------------------

        internal static void InitGameObject(GameObject go, bool rect)
        {
            s_Version++;
            Transform t = rect ? new RectTransform() : new Transform();
            t.m_GameObject = go;
            t.m_Awoken = true;
            go.m_Transform = t;
            go.m_Components.Add(t);
            s_GameObjects.Add(go);
            LoadedScene scene = Scenes.ForNewObject();
            go.m_Scene = scene;
            scene.roots.Add(t);
        }

        // Takes a root object out of its scene: it becomes an asset (a prefab), present but not live.
        internal static void MakeAsset(GameObject go)
        {
            s_Version++;
            if (go.m_Transform.m_Parent == null && go.m_Scene != null) go.m_Scene.roots.Remove(go.m_Transform);
            go.m_Scene = null;
            go.m_IsAsset = true;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go.m_Destroyed) throw new NullReferenceException("AddComponent on a destroyed GameObject");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsGenericTypeDefinition)
            {
                Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.FullName));
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) return SwapToRectTransform(go);
                return type.IsInstanceOfType(go.m_Transform) ? go.m_Transform : null;
            }
            Suspend();
            try
            {
                foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                        if (r != null && !r.IsAbstract && FindOwn(go, r) == null) AddComponent(go, r);
                Component c;
                try
                {
                    c = (Component)Activator.CreateInstance(type, true);
                }
                catch (Exception e)
                {
                    Debug.LogException(e.InnerException ?? e);
                    return null;
                }
                Attach(go, c);
                SerializedFields.ApplyDefaults(c);
                RefreshComponent(c);
                return c;
            }
            finally
            {
                Resume();
            }
        }

        static Component FindOwn(GameObject go, Type t)
        {
            foreach (Component c in go.m_Components) if (!c.m_Destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }

        internal static void Attach(GameObject go, Component c)
        {
            s_Version++;
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
        }

        static RectTransform SwapToRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_Awoken = true;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform c in rt.m_Children) c.m_Parent = rt;
            List<Transform> siblings = old.m_Parent != null ? old.m_Parent.m_Children : go.m_Scene != null ? go.m_Scene.roots : null;
            if (siblings != null) { int i = siblings.IndexOf(old); if (i >= 0) siblings[i] = rt; }
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        internal static ScriptableObject CreateScriptableObject(Type type, string name)
        {
            s_Version++;
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + (type == null ? "null" : type.FullName) + " couldn't be created because it is not a ScriptableObject type");
                return null;
            }
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            if (name != null) so.name = name;
            SerializedFields.ApplyDefaults(so);
            s_ScriptableObjects.Add(so);
            return so;
        }

        internal static void AwakeScriptableObject(ScriptableObject so)
        {
            if (so == null || so.m_Destroyed) return;
            Messages.Call(so, Messages.Awake);
            if (!so.m_Destroyed) Messages.Call(so, Messages.OnEnable);
        }

        // ---- lifecycle -----------------------------------------------------------------------------------

        // While suspended (a scene builder, a clone or a placeholder being made), Awake/OnEnable wait; they
        // run when the outermost Resume comes, once every object and field is in place.
        internal static void Suspend() { s_Suspend++; }

        internal static void Resume()
        {
            if (--s_Suspend > 0) return;
            s_Suspend = 0;
            while (s_Pending.Count > 0)
            {
                Object[] pending = s_Pending.ToArray();
                s_Pending.Clear();
                foreach (Object o in pending)
                {
                    if (o.m_Destroyed) continue;
                    if (o is GameObject go) RefreshActivation(go); else RefreshComponent((Component)o);
                }
            }
        }

        internal static void RefreshActivation(GameObject go)
        {
            s_Version++;
            if (s_Suspend > 0) { s_Pending.Add(go); return; }
            if (go.m_Destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.m_Components.ToArray()) RefreshComponent(c);
            if (!active)
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (!child.m_Destroyed) RefreshActivation(child.m_GameObject);
        }

        internal static void RefreshComponent(Component c)
        {
            s_Version++;
            if (s_Suspend > 0) { s_Pending.Add(c); return; }
            if (c.m_Destroyed || c.m_GameObject == null) return;
            bool active = c.m_GameObject.activeInHierarchy;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                Messages.Call(c, Messages.Awake);
                if (c.m_Destroyed) return;
                active = c.m_GameObject.activeInHierarchy;
            }
            bool enable = active && c.m_Awoken && (!(c is Behaviour b) || b.m_Enabled);
            if (enable && !c.m_EnabledCalled)
            {
                c.m_EnabledCalled = true;
                Messages.Call(c, Messages.OnEnable);
            }
            else if (!enable && c.m_EnabledCalled)
            {
                c.m_EnabledCalled = false;
                Messages.Call(c, Messages.OnDisable);
            }
        }

        // ---- destruction ---------------------------------------------------------------------------------

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void ProcessDestroyQueue()
        {
            for (int pass = 0; pass < 10 && s_DestroyQueue.Count > 0; pass++)
            {
                List<KeyValuePair<Object, float>> due = s_DestroyQueue.FindAll(e => e.Value <= Time.time);
                if (due.Count == 0) break;
                s_DestroyQueue.RemoveAll(e => e.Value <= Time.time);
                foreach (KeyValuePair<Object, float> e in due) DestroyNow(e.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            s_Version++;
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go) { DestroyGameObject(go); return; }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            if (obj is Component c) { DestroyComponent(c, true); return; }
            if (obj is ScriptableObject so)
            {
                Messages.Call(so, Messages.OnDisable);
                Messages.Call(so, Messages.OnDestroy);
                s_ScriptableObjects.Remove(so);
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            Transform t = go.m_Transform;
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                    if (c.m_EnabledCalled && !c.m_Destroyed) { c.m_EnabledCalled = false; Messages.Call(c, Messages.OnDisable); }
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                    DestroyComponent(c, false);
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else if (go.m_Scene != null) go.m_Scene.roots.Remove(t);
            foreach (GameObject g in tree)
            {
                g.m_Destroyed = true;
                g.m_Transform.m_Destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) Collect(child.m_GameObject, into);
        }

        static void DestroyComponent(Component c, bool detach)
        {
            if (c.m_Destroyed || c is Transform) return;
            if (c.m_EnabledCalled) { c.m_EnabledCalled = false; Messages.Call(c, Messages.OnDisable); }
            if (c is MonoBehaviour mb)
            {
                Scheduler.StopAll(mb);
                Scheduler.CancelInvoke(mb, null);
            }
            if (c.m_Awoken) Messages.Call(c, Messages.OnDestroy);
            c.m_Destroyed = true;
            if (c.m_GameObject != null) (c.m_GameObject.m_DestroyedTypes ??= new List<Type>()).Add(c.GetType());
            if (detach && c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
        }

        // ---- parenting -----------------------------------------------------------------------------------

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            s_Version++;
            if (ReferenceEquals(parent, null) || parent.m_Destroyed) parent = null;
            if (parent == t.m_Parent) return;
            if (parent != null && parent.IsChildOf(t))
            {
                Debug.LogError("Can't set a transform's parent to itself or to one of its children.");
                return;
            }
            Vector3 wp = t.position;
            Quaternion wr = t.rotation;
            Vector3 ws = t.lossyScale;
            bool wasActive = t.m_GameObject.activeInHierarchy;
            GameObject rootGo = t.root.m_GameObject;
            LoadedScene scene = rootGo.m_Scene;
            bool asset = rootGo.m_IsAsset;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else if (t.m_GameObject.m_Scene != null) t.m_GameObject.m_Scene.roots.Remove(t);
            t.m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(t);
                t.m_GameObject.m_IsAsset = false;
            }
            else
            {
                t.m_GameObject.m_IsAsset = asset;
                t.m_GameObject.m_Scene = asset ? null : scene ?? Scenes.ForNewObject();
                if (t.m_GameObject.m_Scene != null) t.m_GameObject.m_Scene.roots.Add(t);
            }
            if (worldPositionStays)
            {
                t.rotation = wr;
                t.position = wp;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                t.m_LocalScale = new Vector3(ps.x == 0f ? 0f : ws.x / ps.x, ps.y == 0f ? 0f : ws.y / ps.y, ps.z == 0f ? 0f : ws.z / ps.z);
            }
            if (wasActive != t.m_GameObject.activeInHierarchy) RefreshActivation(t.m_GameObject);
        }

        // ---- finding -------------------------------------------------------------------------------------

        internal static Object FindObjectOfType(Type type, bool includeInactive)
        {
            KeyValuePair<int, Object> cached;
            if (!includeInactive && s_FindCache.TryGetValue(type, out cached) && cached.Key == s_Version) return cached.Value;
            List<Object> all = FindObjectsOfType(type, includeInactive, true);
            Object found = all.Count > 0 ? all[0] : null;
            if (!includeInactive) s_FindCache[type] = new KeyValuePair<int, Object>(s_Version, found);
            return found;
        }

        internal static List<Object> FindObjectsOfType(Type type, bool includeInactive)
        {
            return FindObjectsOfType(type, includeInactive, false);
        }

        static List<Object> FindObjectsOfType(Type type, bool includeInactive, bool first)
        {
            List<Object> result = new List<Object>();
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
                    if (!so.m_Destroyed && type.IsInstanceOfType(so)) { result.Add(so); if (first) return result; }
                return result;
            }
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || go.m_IsAsset || go.m_Transform.root.m_GameObject.m_IsAsset) continue;
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { result.Add(go); if (first) return result; continue; }
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) { result.Add(c); if (first) return result; }
            }
            return result;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') >= 0)
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in s_GameObjects.ToArray())
                {
                    if (go.m_Destroyed || go.m_Transform.m_Parent != null || go.name != rootName || !go.activeInHierarchy) continue;
                    Transform found = slash < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(slash + 1));
                    if (found != null && found.m_GameObject.activeInHierarchy) return found.m_GameObject;
                }
                return null;
            }
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        // ---- frame steps and reset -------------------------------------------------------------------------

        internal static void CallStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || mb.m_Destroyed || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                object r = Messages.Call(mb, Messages.Start);
                if (r is System.Collections.IEnumerator routine && !mb.m_Destroyed && mb.isActiveAndEnabled)
                    mb.StartCoroutine(routine);
            }
        }

        internal static void CallEach(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled && Messages.Has(mb, message))
                    Messages.Call(mb, message);
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken && mb.isActiveAndEnabled && Messages.Has(mb, message))
                    Messages.Call(mb, message, arg);
        }

        internal static void Compact()
        {
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void DestroyEverything()
        {
            s_DestroyQueue.Clear();
            for (int pass = 0; pass < 3; pass++)
                foreach (GameObject go in s_GameObjects.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                    {
                        try { DestroyNow(go); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
            // What OnDestroy handlers made on the way out goes too, without messages.
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            foreach (ScriptableObject so in s_ScriptableObjects.ToArray()) so.m_Destroyed = true;
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_ScriptableObjects.Clear();
            s_Pending.Clear();
            s_FindCache.Clear();
            s_Suspend = 0;
            s_InFrame = false;
        }
    }
}
