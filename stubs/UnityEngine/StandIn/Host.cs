// Stand-in only (no Unity counterpart): UnityEngine.StandIn.Host does Unity's part for a host program or a
// test. API:
//   RegisterScene(name, builder)   a scene the code loads by name (build index = order of registration); the
//                                  builder creates the scene's root objects, e.g. with CreateRoot. Awake/OnEnable
//                                  of everything it creates run after it returns, then sceneLoaded, Start next frame.
//   CreateRoot<T>(name) / CreateRoot(name, types...)
//                                  a root GameObject holding the components, whose null serialized Unity-object
//                                  fields get blank placeholders (PlaceholderDepth levels deep; lists stay empty);
//                                  inside a builder it belongs to that scene, else to the active scene.
//                                  A root from data: Object.Instantiate(Resources.Load<GameObject>(path)) with
//                                  Resources/<path>.prefab.json = {"ComponentClass": {its fields, as JsonUtility}, ...};
//                                  a Unity-object field there is a string: a component's class name (its prefab),
//                                  an asset's name, or a ScriptableObject's Resources path.
//   Asset<T>(name)                 the blank asset of that name (Sprite, AudioClip, GameObject, ScriptableObject...).
//   RunFrame(), RunFrames(n), RunUntil(condition, maxFrames) -> bool
//                                  a frame: Time advances 1/60 s; FixedUpdate steps; async operations; Start of new
//                                  scripts; Update; Updating event; Invokes and coroutines; LateUpdate; LateUpdating
//                                  event; WaitForEndOfFrame; deferred Destroy; SceneManager.LoadScene.
//   Pause(bool)                    OnApplicationFocus(!paused) and OnApplicationPause(paused) to every script.
//   Quit()                         OnApplicationQuit to every script; QuitRequested tells whether the game asked.
//   Reset()                        destroys everything (OnDisable/OnDestroy run), forgets scenes, placeholders,
//                                  coroutines, loaded resources and bundles; saves and rereads PlayerPrefs; time back
//                                  to 0; raises Resetting for other stand-ins. Settings below are kept.
//   PlaceholderDepth               how deep placeholders go (default 3: the root's fields, theirs, and theirs).
//   DataRoot                       the folder holding Resources/ and StreamingAssets/ (default <app>/Assets).
//   PersistentDataPath             Application.persistentDataPath (default a temp folder); PlayerPrefs live there.
//   Version, BundleIdentifier, Language, Reachability   what Application reports.
//   LastOpenedUrl, QuitRequested   what the game asked of Application.
//   LogHandler                     receives every Debug message (type, text, stack); default: the console.
//   Updating, LateUpdating, Resetting   events for other stand-ins (tweens, animators) that tick with frames.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Host
    {
        public static int PlaceholderDepth = 3;

        public static event Action Updating;
        public static event Action LateUpdating;
        public static event Action Resetting;

        public static Action<LogType, string, string> LogHandler = DefaultLog;

        static string s_DataRoot;
        static string s_PersistentDataPath;

        public static string DataRoot
        {
            get { return s_DataRoot ?? Path.Combine(AppContext.BaseDirectory, "Assets"); }
            set { s_DataRoot = value; }
        }

        public static string PersistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "standin-persistent-" + Environment.ProcessId);
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set
            {
                PlayerPrefs.Reload();
                s_PersistentDataPath = value;
            }
        }

        public static string Version = "1.0.0";
        public static string BundleIdentifier = "com.game.match3";
        public static SystemLanguage Language = SystemLanguage.English;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string LastOpenedUrl { get; internal set; }
        public static bool QuitRequested { get; internal set; }

        // ---- scenes and objects ------------------------------------------------------------------------------

        public static void RegisterScene(string name, Action builder)
        {
            Scenes.Register(name, builder);
        }

        public static T CreateRoot<T>(string name = null) where T : Component
        {
            GameObject go = Placeholders.CreateRoot(name ?? typeof(T).Name, new[] { typeof(T) }, false);
            return go.GetComponent<T>();
        }

        public static GameObject CreateRoot(string name, params Type[] components)
        {
            return Placeholders.CreateRoot(name, components ?? Type.EmptyTypes, false);
        }

        public static T Asset<T>(string name) where T : Object
        {
            return (T)Placeholders.Named(typeof(T), name);
        }

        // ---- frames -------------------------------------------------------------------------------------------

        public static void RunFrame()
        {
            Engine.s_InFrame = true;
            try
            {
                Time.Advance();
                while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time)
                {
                    Time.s_FixedTime += Time.fixedDeltaTime;
                    Engine.CallEach(Messages.FixedUpdate);
                    Scheduler.Resume(WaitKind.FixedUpdate);
                }
                Scheduler.TickOperations();
                Engine.CallStarts();
                Engine.CallEach(Messages.Update);
                Raise(Updating);
                Scheduler.RunInvokes();
                Scheduler.ResumeCoroutines();
                Engine.CallEach(Messages.LateUpdate);
                Raise(LateUpdating);
                Scheduler.Resume(WaitKind.EndOfFrame);
                Engine.ProcessDestroyQueue();
            }
            finally
            {
                Engine.s_InFrame = false;
            }
            Scenes.ProcessPendingLoads();
            Engine.Compact();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) RunFrame();
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                RunFrame();
            }
            return condition();
        }

        static void Raise(Action e)
        {
            if (e == null) return;
            foreach (Action a in e.GetInvocationList())
            {
                try { a(); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }

        // ---- application events -------------------------------------------------------------------------------

        public static void Pause(bool paused)
        {
            Engine.Broadcast(Messages.OnApplicationFocus, !paused);
            Engine.Broadcast(Messages.OnApplicationPause, paused);
            if (paused) PlayerPrefs.Save();
        }

        public static void Quit()
        {
            Engine.Broadcast(Messages.OnApplicationQuit, null);
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            Engine.DestroyEverything();
            Scheduler.Reset();
            Scenes.Reset();
            SceneManager.ResetEvents();
            Placeholders.Reset();
            AssetBundle.UnloadAllAssetBundles(true);
            Resources.Reset();
            Application.ResetStandIn();
            Time.Reset();
            PlayerPrefs.Reload();
            LastOpenedUrl = null;
            QuitRequested = false;
            Raise(Resetting);
        }

        // ---- log ------------------------------------------------------------------------------------------

        internal static void WriteLog(LogType type, string message, string stackTrace)
        {
            Application.RaiseLogMessage(message, stackTrace, type);
            Action<LogType, string, string> handler = LogHandler;
            if (handler != null) handler(type, message, stackTrace);
        }

        static void DefaultLog(LogType type, string message, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            Console.WriteLine(prefix + message);
            if (type == LogType.Exception) Console.WriteLine(stackTrace);
        }
    }
}
