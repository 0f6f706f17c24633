using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameServerStandIn;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: the test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts and ends with a blank engine. The saves folder is one for the whole run, as
    /// the game's own static stores (GlobalStorageController, GameServer) keep the path and account
    /// they first read; it is emptied when a new test class begins, and by StartToMap, which also
    /// puts those stores back as at launch (and again when its test ends).
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        static readonly string Saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

        static Type s_Class;

        static GameTest()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                try { Directory.Delete(Saves, true); } catch (IOException) { }
            };
        }

        protected GameTest()
        {
            if (s_Class != GetType() && Directory.Exists(Saves)) Directory.Delete(Saves, true);
            s_Class = GetType();
            Directory.CreateDirectory(Saves);
            Host.PersistentDataPath = Saves;
            Host.Reset();
        }

        /// <summary>Runs frames until the condition holds, for at most the given wall-clock seconds (for HTTP answers).</summary>
        internal static bool RunUntil(Func<bool> condition, double seconds = 10)
        {
            var stop = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > stop) return false;
                Host.RunFrame();
                Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>
        /// The player presses the device's Back key, for one frame.
        /// </summary>
        internal static void PressBack()
        {
            Input.StandIn.SetKey(KeyCode.Escape, true);
            Host.RunFrame();
            Input.StandIn.SetKey(KeyCode.Escape, false);
        }

        /// <summary>
        /// The player closes the windows in front of the map with Back, one by one as each has opened, until done holds
        /// (at 60 frames a second, for at most the given frames). Back goes to the window under a tutorial's guide: the
        /// guide stays, over the map's window, for the player to follow by its buttons.
        /// </summary>
        internal static bool CloseFrontWindowsUntil(Func<bool> done, int frames)
        {
            return GameStart.RunUntil(() =>
            {
                Input.StandIn.SetKey(KeyCode.Escape, false);
                if (done()) return true;
                UIBaseWindow front = UIMainController.Instance.GetLastWindow(true);
                if (front != null && front.nameId != "GameUI" && front.IsWindowCompletelyOpen()) Input.StandIn.SetKey(KeyCode.Escape, true);
                return false;
            }, frames);
        }

        /// <summary>The player closes the windows in front of the map with Back until the map's window is in front (or under a tutorial's guide) and none waits in the queue.</summary>
        internal static void CloseTheWindowsOverTheMap()
        {
            Assert.True(CloseFrontWindowsUntil(() => UIMainController.Instance.IsEmptyQuenue() && UIMainController.Instance.GetLastWindow(true).nameId == "GameUI", 600));
        }

        /// <summary>The player taps the window's one button that shows this text; true when its click handler ran.</summary>
        internal static bool Tap(Component window, string label)
        {
            return UnityEngine.EventSystems.StandIn.Pointer.Click(window.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<TMP_Text>()?.text == label).gameObject);
        }

        /// <summary>The player taps the map's button of this name (a child of the GameUI window); true when its click handler ran.</summary>
        internal static bool TapOnTheMap(string button)
        {
            return UnityEngine.EventSystems.StandIn.Pointer.Click(UIMainController.Instance.GetWindow("GameUI").transform.Find(button).gameObject);
        }

        /// <summary>The messages of this type the game logs from now until the engine is reset (a new launch, the test's end).</summary>
        internal static List<string> Logged(LogType type)
        {
            var messages = new List<string>();
            Application.logMessageReceived += (text, stack, t) => { if (t == type) messages.Add(text); };
            return messages;
        }

        /// <summary>The game server stand-in of the last online StartToMap (null offline); stopped when the test ends.</summary>
        protected static LocalGameServer Server { get; private set; }

        static bool s_Started;

        /// <summary>
        /// The whole start, as a player on a new device: a blank engine, an empty saves folder, the
        /// game's process-wide state as at launch, the scenes registered, then GameStart.RunToMap until
        /// the town map is up. Online: a new game server stand-in on a free port (Server) with the
        /// settings pointed at it; offline: the settings point at a free port where nothing answers.
        /// beforeStart is how the device differs (a slow request, say), set on the blank engine.
        /// </summary>
        protected static void StartToMap(bool online = false, Action beforeStart = null)
        {
            Host.Reset();
            StopServer();
            if (Directory.Exists(Saves)) Directory.Delete(Saves, true);
            Directory.CreateDirectory(Saves);
            Host.PersistentDataPath = Saves;
            ResetGameStatics();
            s_Started = true;

            int port = LocalServerFixture.FreePort();
            if (online) Server = new LocalGameServer(port).Start();
            LocalServerFixture.PointAt("http://127.0.0.1:" + port + "/");

            GameStart.Register();
            beforeStart?.Invoke();
            string waitingFor = GameStart.RunToMap(3000);
            Assert.True(waitingFor == null, "the start stopped before the map, waiting for " + waitingFor);
        }

        /// <summary>
        /// The player leaves (the app pauses and saves) and starts the game again on the same device:
        /// the saves folder and the game server stand-in are kept, the rest as in StartToMap.
        /// whileAway is what happens elsewhere (another device, say) while the game is closed.
        /// </summary>
        protected static void Relaunch(Action whileAway = null)
        {
            GameStart.Pause();
            whileAway?.Invoke();
            Host.Reset();
            ResetGameStatics();
            if (Server != null) LocalServerFixture.PointAt(Server.BaseUrl);
            GameStart.Register();
            string waitingFor = GameStart.RunToMap(3000);
            Assert.True(waitingFor == null, "the start stopped before the map, waiting for " + waitingFor);
        }

        /// <summary>
        /// The host program with these arguments, as `dotnet run --project host -- args` starts it; returns
        /// what it printed. The game's process-wide state is put back as at launch when the test ends.
        /// </summary>
        protected static string RunHost(params string[] args)
        {
            TextWriter console = Console.Out;
            var log = Host.LogHandler;
            var output = new StringWriter();
            s_Started = true;
            Console.SetOut(output);
            try { typeof(GameStart).Assembly.EntryPoint.Invoke(null, new object[] { args }); }
            finally
            {
                Console.SetOut(console);
                Host.LogHandler = log;
            }
            return output.ToString();
        }

        // What the game keeps in static fields across scenes, which a new launch starts without.
        static void ResetGameStatics()
        {
            const BindingFlags any = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
            typeof(GameServer).GetField("_instance", any).SetValue(null, null);
            typeof(GlobalStorageController).GetField("_instance", any).SetValue(null, null);
            ((System.Collections.IDictionary)typeof(ResourceManager).GetField("_cache", any).GetValue(null)).Clear();
            typeof(GameController).GetProperty("GameStarted", any).SetValue(null, false);
            foreach (string f in new[] { "_mStoreController", "_mStoreExtensionProvider" })
                typeof(MobileStorePaymentSystem).GetField(f, any).SetValue(null, null);
            foreach (string e in new[] { "m_OnGameReady", "OnChapterSwitchEvent", "OnSceneLoaded" })
                typeof(GameController).GetField(e, any).SetValue(null, null);
            foreach (string e in new[] { "OnWindowAdded", "OnWindowRemoved", "OnWindowOpened", "OnWindowClosed" })
                typeof(UIMainController).GetField(e, any).SetValue(null, null);
            typeof(Language).GetField("_currentLanguage", any).SetValue(null, null);
            foreach (string f in new[] { "_sheets", "_sheetsRead" })
                ((System.Collections.IDictionary)typeof(Language).GetField(f, any).GetValue(null)).Clear();
            typeof(Assets.Scripts.Core.EventSystem.EventManager).GetField("m_Instance", any).SetValue(null, null);
            typeof(LogSystem.LogManager).GetField("_instance", any).SetValue(null, null);
            // The booster input modes keep their cooldowns on the clock of the launch that made them.
            foreach (Type v in new[] { typeof(Core.InputModule.Handlers.HammerBoosterHandlerVisitor),
                typeof(Core.InputModule.Handlers.GloveBoosterHandlerVisitor), typeof(Core.InputModule.Handlers.CrossRocketBoosterHandlerVisitor) })
                v.GetField("_instance", any).SetValue(null, null);
        }

        static void StopServer()
        {
            if (Server == null) return;
            Server.Dispose();
            Server = null;
        }

        public virtual void Dispose()
        {
            Host.Reset();
            StopServer();
            // The next test finds the process as at launch, not the account and settings of this start.
            if (s_Started) ResetGameStatics();
            s_Started = false;
        }
    }
}
