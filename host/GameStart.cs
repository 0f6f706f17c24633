// The start of the game as Unity would run it, for the host program and the tests: the scenes the
// code loads by name with the root objects each holds (what the scene files would say), and the
// player's part from the splash scene to the town map. The game's classes are named by string and
// reached through `dynamic`, so this file builds whatever part of the game is in the build.
using System;
using Dorbero.Loader;
using UnityEngine;
using UnityEngine.EventSystems.StandIn;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class GameStart
{
    public const string SplashScene = "SplashScreen";
    public const string Match3Scene = "Match3Scene";

    /// <summary>The main (town map) scene: GameConstants.MAIN_SCENE.</summary>
    public static string MainScene
    {
        get { return (string)GameType("GameConstants").GetField("MAIN_SCENE").GetValue(null); }
    }

    /// <summary>Registers the scenes the code loads by name, in build order.</summary>
    public static void Register()
    {
        Host.RegisterScene(SplashScene, BuildSplashScreen);
        Host.RegisterScene(MainScene, BuildMainScene);
        Host.RegisterScene(Match3Scene, BuildMatch3Scene);
    }

    // The first scene: the managers that live through the whole session, the UI root with the
    // start screen on it, and the logo animation.
    static void BuildSplashScreen()
    {
        dynamic sceneLoader = Root("SceneLoader", "SceneLoader");
        sceneLoader.scenesSettings = (dynamic)Resources.Load("Scenes/ScenesSettings", GameType("ScenesArraySO"));
        Root("GameController", "GameController");
        Root("AssetBundlesLoader", "AssetBundlesLoader");
        Root("Server", "Assets.Scripts.Server.Server", "GameServerAPI", "GameServerUpdater").enabled = false;
        Root("AnalyticsController", "AnalyticsController");

        dynamic ui = Root("UI", "UnityEngine.RectTransform", "UnityEngine.Canvas", "UIMainController");
        GameObject startScreenObject = Object.Instantiate(Host.Prefab("UIStartScreenWindow"), (Transform)ui.windowsRoot, false);
        startScreenObject.name = "StartScreen";
        dynamic startScreen = startScreenObject.GetComponent(GameType("UIStartScreenWindow"));
        startScreen.nameId = "StartScreen";
        GameObject startButton = startScreen.StartButton;
        startButton.GetComponent<Button>().onClick.AddListener(() => startScreen.OnStartButtonClick());

        UIAnimationLogo logo = Host.CreateRoot<UIAnimationLogo>("Logo");
        logo.startDelay = 0.5f;
        logo.duration = 2f;
        logo.OnFinish.AddListener(() => Instance("SceneLoader").HideSplashScreen());
    }

    // The town map: its scene managers and the UI preloader that opens the main window once the
    // game is ready.
    static void BuildMainScene()
    {
        Root("ActionManager", "Assets.Scripts.Cutscene.ActionManager");
        Root("QuestSystem", "Assets.Scripts.Quests.QuestSystem");
        Root("BuildManager", "Business.BuildManager");
        Root("Main Camera", "UnityEngine.Camera", "CameraController");
        Root("LocationAssetManager", "LocationAssetManager");
        Root("AudioManager", "AudioManager");
        dynamic preloader = Root("UIScenePreloader", "UIScenePreloader");
        preloader.preloadPrefabs = new[] { "GameUI" };
    }

    // The match-3 level.
    static void BuildMatch3Scene()
    {
        Root("LevelLoadController", "Match3Engine.LevelLoadController");
        Root("SessionAssistant", "Match3Engine.SessionAssistant");
        Root("FieldAssistant", "Match3Engine.FieldAssistant");
        Root("ControlAssistant", "Match3Engine.ControlAssistant");
        Root("BoostManager", "Match3Engine.BoostManager");
        Root("HUDController", "HUDController");
    }

    /// <summary>
    /// Loads the splash scene, presses Start when the start screen is open, and runs frames until
    /// the town map is up. Returns null when it is, else what it was still waiting for.
    /// </summary>
    public static string RunToMap(int maxFrames)
    {
        SceneManager.LoadScene(SplashScene);
        int start = Time.frameCount;

        if (!RunUntil(StartScreenOpen, maxFrames))
            return "the StartScreen window to open (it is " + WindowState("StartScreen") + ")";
        dynamic startScreen = Instance("UIMainController").GetWindow("StartScreen", false);
        GameObject startButton = startScreen.StartButton;
        Debug.Log("[host] pressing Start on the StartScreen window");
        if (!Pointer.Click(startButton))
            return "the StartScreen's Start button to take a click";

        if (!RunUntil(MapUp, maxFrames - (Time.frameCount - start)))
            return "the town map (GameController.GameStarted is " + GameStarted() + ", the GameUI window is " + WindowState("GameUI") + ")";
        Debug.Log("[host] the town map is up after " + (Time.frameCount - start) + " frames");
        return null;
    }

    /// <summary>The player leaves the app: it pauses, and a few frames let replies come in.</summary>
    public static void Pause()
    {
        Host.Pause(true);
        RunUntil(() => false, 30);
    }

    /// <summary>
    /// Frames at Unity's pace, 60 a second of real time, so that replies from the network come
    /// within the game's own time limits as they would on a device.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, int maxFrames)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return true;
            Host.RunFrame();
            int ahead = (int)((i + 1) * 1000L / 60 - clock.ElapsedMilliseconds);
            if (ahead > 0) System.Threading.Thread.Sleep(ahead);
        }
        return condition();
    }

    public static bool StartScreenOpen()
    {
        return WindowOpen("StartScreen");
    }

    public static bool MapUp()
    {
        return GameStarted() && WindowOpen("GameUI");
    }

    public static bool GameStarted()
    {
        return (bool)GameType("GameController").GetProperty("GameStarted", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).GetValue(null);
    }

    public static bool WindowOpen(string windowName)
    {
        dynamic ui = Instance("UIMainController");
        if (ui == null || !ui.HasWindow(windowName)) return false;
        return ui.GetWindow(windowName, false).IsWindowCompletelyOpen();
    }

    /// <summary>A window's state for the log: its WindowState, or "not there".</summary>
    public static string WindowState(string windowName)
    {
        dynamic ui = Instance("UIMainController");
        if (ui == null || !ui.HasWindow(windowName)) return "not there";
        return ui.GetWindow(windowName, false).CurrentState.ToString();
    }

    /// <summary>The live object of a game class (null when there is none), as the game's own code reaches it.</summary>
    public static dynamic Instance(string className)
    {
        Object found = Object.FindObjectOfType(GameType(className));
        return found == null ? null : found;
    }

    public static Type GameType(string className)
    {
        Type type = typeof(Object).Assembly.GetType(className);
        if (type == null) throw new InvalidOperationException("The class " + className + " is not in the build.");
        return type;
    }

    // A root GameObject of the scene being built, holding these components; returns the last one.
    static dynamic Root(string name, params string[] classNames)
    {
        Type[] types = Array.ConvertAll(classNames, GameType);
        GameObject go = Host.CreateRoot(name, types);
        return go.GetComponent(types[types.Length - 1]);
    }
}
