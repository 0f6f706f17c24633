// Stand-in engine: the scenes. A scene is what the builder the host registered under its name creates
// (Host.RegisterScene); loading runs the builder with Awake/OnEnable held back until it is done, as Unity
// loads a whole scene before waking it. Single mode destroys every object not marked DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Keeps the registered scene builders, whose position in the list is the build index, and the
    /// loaded scenes, which are keyed by an increasing handle. Load queues the load for
    /// ProcessPendingLoads while Engine.s_InFrame is set, and otherwise runs LoadNow at once. In
    /// Single mode LoadNow first unloads every loaded scene, then runs the builder with s_Building
    /// set so that new root objects land in the new scene, raising activeSceneChanged if the scene
    /// became active and then sceneLoaded. A builder that throws is logged, and its scene still
    /// counts as loaded. The DontDestroyOnLoad scene is created on first use and never joins the
    /// loaded list, so Single loads and SetActive leave it alone.
    /// </summary>
    internal sealed class LoadedScene
    {
        public int handle;
        public string name;
        public int buildIndex;
        public bool isLoaded;
        public readonly List<Transform> roots = new List<Transform>();
    }

    internal static class Scenes
    {
        static readonly List<KeyValuePair<string, Action>> s_Registered = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<int, LoadedScene> s_ByHandle = new Dictionary<int, LoadedScene>();
        static readonly List<LoadedScene> s_Loaded = new List<LoadedScene>();
        static readonly List<Action> s_PendingLoads = new List<Action>();
        static LoadedScene s_Active;
        static LoadedScene s_Building;
        static LoadedScene s_DontDestroy;
        static int s_NextHandle;

        internal static void Reset()
        {
            s_Registered.Clear();
            s_ByHandle.Clear();
            s_Loaded.Clear();
            s_PendingLoads.Clear();
            s_Active = s_Building = s_DontDestroy = null;
        }

        internal static void Register(string name, Action builder)
        {
            s_Registered.RemoveAll(e => e.Key == name);
            s_Registered.Add(new KeyValuePair<string, Action>(name, builder));
        }

        internal static LoadedScene ByHandle(int handle)
        {
            LoadedScene s;
            return handle != 0 && s_ByHandle.TryGetValue(handle, out s) ? s : null;
        }

        static LoadedScene NewScene(string name, int buildIndex)
        {
            LoadedScene s = new LoadedScene { handle = ++s_NextHandle, name = name, buildIndex = buildIndex };
            s_ByHandle[s.handle] = s;
            return s;
        }

        // The scene a new root object goes to: the one being built, else the active one (made if none).
        internal static LoadedScene ForNewObject()
        {
            if (s_Building != null) return s_Building;
            return Active;
        }

        internal static LoadedScene Active
        {
            get
            {
                if (s_Active == null)
                {
                    s_Active = NewScene("Untitled", -1);
                    s_Active.isLoaded = true;
                    s_Loaded.Add(s_Active);
                }
                return s_Active;
            }
        }

        internal static IList<LoadedScene> Loaded { get { return s_Loaded; } }

        internal static void MoveToDontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component c) go = c.m_GameObject;
            if (go == null) return;
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (s_DontDestroy == null)
            {
                s_DontDestroy = NewScene("DontDestroyOnLoad", -1);
                s_DontDestroy.isLoaded = true;
            }
            if (go.m_Scene == s_DontDestroy || go.m_IsAsset) return;
            if (go.m_Scene != null) go.m_Scene.roots.Remove(go.m_Transform);
            go.m_Scene = s_DontDestroy;
            s_DontDestroy.roots.Add(go.m_Transform);
        }

        static int IndexOf(string name)
        {
            for (int i = 0; i < s_Registered.Count; i++)
            {
                string n = s_Registered[i].Key;
                if (n == name || n.EndsWith("/" + name, StringComparison.Ordinal)) return i;
            }
            return -1;
        }

        internal static int BuildIndexOf(string name) { return IndexOf(name); }

        internal static bool Exists(int buildIndex) { return buildIndex >= 0 && buildIndex < s_Registered.Count; }

        internal static LoadedScene FindLoaded(string name)
        {
            foreach (LoadedScene s in s_Loaded) if (s.name == name) return s;
            return null;
        }

        // ---- loading ---------------------------------------------------------------------------------------

        internal static void Load(int buildIndex, LoadSceneMode mode)
        {
            if (!Exists(buildIndex))
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (Engine.s_InFrame) s_PendingLoads.Add(() => LoadNow(buildIndex, mode));
            else LoadNow(buildIndex, mode);
        }

        internal static void ProcessPendingLoads()
        {
            while (s_PendingLoads.Count > 0)
            {
                Action a = s_PendingLoads[0];
                s_PendingLoads.RemoveAt(0);
                a();
            }
        }

        internal static Scene LoadNow(int buildIndex, LoadSceneMode mode)
        {
            KeyValuePair<string, Action> entry = s_Registered[buildIndex];
            LoadedScene old = s_Active;
            if (mode == LoadSceneMode.Single)
                foreach (LoadedScene s in s_Loaded.ToArray()) UnloadNow(s, false);
            string name = entry.Key;
            int slash = name.LastIndexOf('/');
            if (slash >= 0) name = name.Substring(slash + 1);
            LoadedScene scene = NewScene(name, buildIndex);
            s_Loaded.Add(scene);
            bool becomesActive = mode == LoadSceneMode.Single || s_Active == null;
            if (becomesActive) s_Active = scene;
            LoadedScene outer = s_Building;
            s_Building = scene;
            Engine.Suspend();
            try
            {
                if (entry.Value != null) entry.Value();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                scene.isLoaded = true;
                Engine.Resume();
                s_Building = outer;
            }
            Scene sc = new Scene(scene.handle);
            if (becomesActive)
                SceneManager.RaiseActiveSceneChanged(old == null || old == scene ? default(Scene) : new Scene(old.handle), sc);
            SceneManager.RaiseSceneLoaded(sc, mode);
            return sc;
        }

        internal static void UnloadNow(LoadedScene s, bool raiseActiveChange)
        {
            if (!s.isLoaded && !s_Loaded.Contains(s)) return;
            foreach (Transform root in s.roots.ToArray())
                if (!root.m_Destroyed) Engine.DestroyNow(root.m_GameObject);
            s.isLoaded = false;
            s_Loaded.Remove(s);
            SceneManager.RaiseSceneUnloaded(new Scene(s.handle));
            if (s_Active == s)
            {
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
                if (raiseActiveChange && s_Active != null)
                    SceneManager.RaiseActiveSceneChanged(new Scene(s.handle), new Scene(s_Active.handle));
            }
        }

        internal static bool SetActive(LoadedScene s)
        {
            if (s == null || !s.isLoaded || s == s_DontDestroy) return false;
            if (s == s_Active) return true;
            LoadedScene old = s_Active;
            s_Active = s;
            SceneManager.RaiseActiveSceneChanged(old == null ? default(Scene) : new Scene(old.handle), new Scene(s.handle));
            return true;
        }
    }
}
