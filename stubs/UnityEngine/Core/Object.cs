// Stand-in for Unity's UnityEngine.Object: the base of every engine object. Unity's equality (a destroyed
// object equals null), bool conversion, names, instance ids, Instantiate (deep clone of a GameObject tree,
// serialized fields copied, references into the tree remapped), Destroy (deferred to the frame's end),
// DestroyImmediate, DontDestroyOnLoad and FindObject(s)OfType. The work is done in UnityEngine.StandIn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceId;
        internal int m_InstanceID;
        internal bool m_Destroyed;
        string m_Name = "";

        public Object()
        {
            m_InstanceID = ++s_NextInstanceId;
        }

        // A shallow copy with its own instance id (Instantiate of a plain asset such as a Material).
        internal Object CloneShallowStandIn()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceID = ++s_NextInstanceId;
            return copy;
        }

        public string name
        {
            get { return GetNameStandIn(); }
            set { SetNameStandIn(value); }
        }

        internal virtual string GetNameStandIn() { return m_Name; }
        internal virtual void SetNameStandIn(string value) { m_Name = value ?? ""; }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceID; }

        public override int GetHashCode() { return m_InstanceID; }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return this == o;
        }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        static bool IsNullOrDestroyed(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNullOrDestroyed(x), yn = IsNullOrDestroyed(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNullOrDestroyed(exists); }

        // ---- Instantiate -------------------------------------------------------------------------

        public static Object Instantiate(Object original)
        {
            return StandIn.Cloner.Instantiate(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return StandIn.Cloner.Instantiate(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return StandIn.Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return StandIn.Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return StandIn.Cloner.Instantiate(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)StandIn.Cloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)StandIn.Cloner.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)StandIn.Cloner.Instantiate(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)StandIn.Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)StandIn.Cloner.Instantiate(original, parent, true, position, rotation);
        }

        // ---- Destroy -----------------------------------------------------------------------------

        public static void Destroy(Object obj)
        {
            StandIn.Engine.QueueDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            StandIn.Engine.QueueDestroy(obj, t);
        }

        public static void DestroyObject(Object obj)
        {
            StandIn.Engine.QueueDestroy(obj, 0f);
        }

        public static void DestroyObject(Object obj, float t)
        {
            StandIn.Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            StandIn.Engine.DestroyNow(obj);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, and the call goes to DestroyNow either
        /// way, while Unity refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            StandIn.Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            StandIn.Scenes.MoveToDontDestroyOnLoad(target);
        }

        // ---- Find --------------------------------------------------------------------------------

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)StandIn.Engine.FindObjectOfType(typeof(T), false);
        }

        public static Object FindObjectOfType(Type type)
        {
            return StandIn.Engine.FindObjectOfType(type, false);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<Object> found = StandIn.Engine.FindObjectsOfType(typeof(T), includeInactive);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++) result[i] = (T)found[i];
            return result;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return StandIn.Engine.FindObjectsOfType(type, false).ToArray();
        }

    }
}
