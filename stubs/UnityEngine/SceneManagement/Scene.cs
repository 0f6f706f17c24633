// Stand-in for Unity's UnityEngine.SceneManagement.Scene: a handle to a loaded (or once loaded) scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        public int handle { get { return m_Handle; } }

        StandIn.LoadedScene Data { get { return StandIn.Scenes.ByHandle(m_Handle); } }

        public string name { get { StandIn.LoadedScene d = Data; return d == null ? null : d.name; } }
        public int buildIndex { get { StandIn.LoadedScene d = Data; return d == null ? -1 : d.buildIndex; } }
        public bool isLoaded { get { StandIn.LoadedScene d = Data; return d != null && d.isLoaded; } }

        public bool IsValid() { return Data != null; }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            GetRootGameObjects(list);
            return list.ToArray();
        }

        /// <summary>
        /// An invalid scene gives an empty list here, and an unloaded one still gives its remaining
        /// roots, where Unity throws an ArgumentException for a scene that is not loaded.
        /// </summary>
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            StandIn.LoadedScene d = Data;
            if (d == null) return;
            foreach (Transform t in d.roots) if (!t.m_Destroyed) rootGameObjects.Add(t.m_GameObject);
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }
}
