// Stand-in for Unity's UnityEngine.GameObject: a node of the scene tree holding a Transform and components.
// Active state, tag, layer, GetComponent(s)(InChildren/InParent), AddComponent (Awake/OnEnable at once when
// active), Find, SendMessage. A placeholder GameObject (made by the stand-in for a serialized reference or a
// missing prefab) adds a blank component when asked for one it lacks, as the missing prefab would have held it.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;          // a prefab/asset: exists but is in no scene, gets no messages
        internal int m_PlaceholderDepth = -1; // >= 0: a stand-in placeholder, fills missing components
        internal List<System.Type> m_DestroyedTypes;  // components destroyed here: not filled in again
        internal StandIn.LoadedScene m_Scene;       // meaningful on root objects
        string m_Name;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object", null) { }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            m_Name = name ?? "";
            bool rect = false;
            if (components != null)
                foreach (Type t in components) if (t == typeof(RectTransform)) rect = true;
            StandIn.Engine.InitGameObject(this, rect);
            if (components != null)
                foreach (Type t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal override string GetNameStandIn() { return m_Name; }
        internal override void SetNameStandIn(string value) { m_Name = value ?? ""; }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf) return false;
                Transform p = m_Transform.m_Parent;
                if (p == null) return !m_IsAsset && m_Scene != null;
                return p.m_GameObject.activeInHierarchy;
            }
        }

        // Active by the activeSelf chain alone: what the GetComponent*(includeInactive: false) searches see,
        // on prefabs (assets) as well as on scene objects.
        internal bool ActiveInTree
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), activeSelf or activeInHierarchy.")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) StandIn.Engine.RefreshActivation(this);
        }

        /// <summary>
        /// Unity throws when a tag that is not defined in the project is assigned, but this stub
        /// stores any string and turns null into Untagged.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }
        /// <summary>
        /// Unity accepts only layers 0 to 31 and logs an error for any other value, but this stub's
        /// auto-property stores any int as given.
        /// </summary>
        public int layer { get; set; }

        public Scene scene
        {
            get
            {
                StandIn.LoadedScene s = m_Transform.root.m_GameObject.m_Scene;
                return s == null ? default(Scene) : new Scene(s.handle);
            }
        }

        // ---- components ---------------------------------------------------------------------------

        public T AddComponent<T>() where T : Component
        {
            return (T)StandIn.Engine.AddComponent(this, typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return StandIn.Engine.AddComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            // Unity returns null when no live component matches, but this stub passes the miss to
            // Placeholders.AddMissing instead.
            return StandIn.Placeholders.AddMissing(this, type);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) results.Add(t);
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component found = FindInChildren(this, type, includeInactive);
            if (found == null && (includeInactive || ActiveInTree)) found = StandIn.Placeholders.AddMissing(this, type);
            return found;
        }

        static Component FindInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.ActiveInTree) return null;
            foreach (Component c in go.m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Component f = FindInChildren(child.m_GameObject, type, includeInactive);
                if (f != null) return f;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(this, includeInactive, results);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(this, includeInactive, list);
            return list.FindAll(c => type.IsInstanceOfType(c)).ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> results)
        {
            if (!includeInactive && !go.ActiveInTree) return;
            foreach (Component c in go.m_Components)
                if (!c.m_Destroyed && c is T t) results.Add(t);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                CollectInChildren(child.m_GameObject, includeInactive, results);
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                GameObject go = t.m_GameObject;
                if (!includeInactive && !go.ActiveInTree) continue;
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        // ---- messages and finding -----------------------------------------------------------------

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                    received |= StandIn.Messages.SendByName(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            return StandIn.Engine.FindGameObject(name);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
