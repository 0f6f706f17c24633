// The start of the game as Unity would run it, for the host program and the tests: the scenes the
// code loads by name with the root objects each holds (what the scene files would say), and the
// player's part from the splash scene to the town map.
using System;
using System.Diagnostics;
using System.Threading;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Business;
using Dorbero.Loader;
using Match3Engine;
using Match3Engine.NewCreator;
using UnityEngine;
using UnityEngine.EventSystems.StandIn;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public static class GameStart
{
    public const string SplashScene = "SplashScreen";
    public const string Match3Scene = "Match3Scene";

    static bool s_LogoPlayed;

    /// <summary>Registers the scenes the code loads by name, in build order.</summary>
    public static void Register()
    {
        Host.RegisterScene(SplashScene, BuildSplashScreen);
        Host.RegisterScene(GameConstants.MAIN_SCENE, () => BuildMainScene("SafariScene"));
        // A second location (Scenes/SafariScene), laid out as the town map, its signpost back to the town.
        Host.RegisterScene("SafariScene", () => BuildMainScene(GameConstants.MAIN_SCENE));
        Host.RegisterScene(Match3Scene, BuildMatch3Scene);
    }

    // The first scene: the managers that live through the whole session, the UI root with the
    // start screen on it, and the logo animation.
    static void BuildSplashScreen()
    {
        Host.CreateRoot<SceneLoader>().scenesSettings = Resources.Load<ScenesArraySO>("Scenes/ScenesSettings");
        // The managers that outlive scene changes share the GameController's object, which it
        // keeps through scene loads.
        Object.Instantiate(Resources.Load<GameObject>("Scenes/GameController")).name = "GameController";
        Host.CreateRoot<AssetBundlesLoader>();
        // The updater starts disabled; GameServer enables it once it has something to check.
        Host.CreateRoot("Server", typeof(Assets.Scripts.Server.Server), typeof(GameServerAPI), typeof(GameServerUpdater))
            .GetComponent<GameServerUpdater>().enabled = false;
        Host.CreateRoot<AnalyticsController>();

        UIMainController ui = Host.CreateRoot("UI", typeof(RectTransform), typeof(Canvas), typeof(UIMainController))
            .GetComponent<UIMainController>();
        // The UI's own camera, under the UI root (tutorials size it to the board camera's view). It
        // draws nothing here, and is off so that it is never taken for the map's untagged camera.
        Camera uiCamera = Host.CreateRoot<Camera>("UICamera");
        uiCamera.transform.SetParent(ui.transform, false);
        uiCamera.enabled = false;
        ui.GetComponent<Canvas>().worldCamera = uiCamera;
        UIStartScreenWindow startScreen = Object.Instantiate(Resources.Load<UIStartScreenWindow>("UI/StartScreen/StartScreen"), ui.windowsRoot, false);
        startScreen.name = startScreen.nameId = UIConstants.WINDOW_START_SCREEN;

        UIAnimationLogo logo = Host.CreateRoot<UIAnimationLogo>("Logo");
        logo.startDelay = 0.5f;
        logo.duration = 2f;
        logo.OnFinish.AddListener(() => SceneLoader.Instance.HideSplashScreen());
        logo.OnFinish.AddListener(() => s_LogoPlayed = true);
    }

    // The town map: its camera, its art, the signpost to the other location, and the UI preloader
    // that opens the main window once the game is ready.
    static void BuildMainScene(string signpostTo)
    {
        GameObject camera = Object.Instantiate(Resources.Load<GameObject>("Scenes/Main Camera"));
        camera.name = "Main Camera";
        camera.GetComponent<CameraController>().inputController = camera.GetComponent<KeyboardInputController>();
        Host.CreateRoot<LocationAssetManager>();
        // The fountain: a building of the map with its skins, which the player presses to customize.
        GameObject fountain = Object.Instantiate(Resources.Load<GameObject>("Scenes/Fountain"));
        fountain.GetComponent<BuildingInteract>().targetBuilding = fountain.GetComponent<BuildingGameObject>();
        fountain.GetComponent<LocationAssetPart>().buildings.Add(fountain.GetComponent<BuildingGameObject>());
        // The map stands in front of the camera's plane (z 0, where the camera stays), onto which
        // the camera casts a building's or a plot's spot to aim at it.
        fountain.transform.position = new Vector3(2, 0, 2);
        // The map's business manager (no building being placed) with its two plots, which it
        // collects as it wakes; it goes with the map, and the next map brings its own.
        GameObject builder = Object.Instantiate(Resources.Load<GameObject>("Scenes/BuildManager"));
        builder.name = "BuildManager";
        BuildZone plot = Host.CreateRoot<BuildZone>("Plot");
        plot.id = 1;
        plot.transform.SetParent(builder.transform, false);
        plot.transform.position = new Vector3(0, 0, 2);
        BuildZone plot2 = Host.CreateRoot<BuildZone>("Plot2");
        plot2.id = 2;
        plot2.transform.SetParent(builder.transform, false);
        plot2.transform.position = new Vector3(6, 0, 2);
        // The signpost to the other location: a button on the map.
        SceneButton signpost = Host.CreateRoot("Signpost", typeof(RectTransform), typeof(Image), typeof(Button), typeof(SceneButton))
            .GetComponent<SceneButton>();
        signpost.GetComponent<Button>().onClick.AddListener(() => signpost.LoadScene(signpostTo));
        Host.CreateRoot<UIScenePreloader>().preloadPrefabs = new[] { UIConstants.WINDOW_GAME_UI };
    }

    // The match-3 level: the loader reads the player's level as the scene starts; the board's
    // prefabs (ContentAssistant) and the effect pool (on SessionAssistant's object) come from data.
    static void BuildMatch3Scene()
    {
        Host.CreateRoot<LevelLoadController>().AutoLoad = true;
        GameObject session = Object.Instantiate(Resources.Load<GameObject>("Match3/SessionAssistant"));
        session.GetComponent<SessionAssistant>().pool = session.GetComponent<Match3Engine.ObjectPool.PoolManager>();
        Object.Instantiate(Resources.Load<GameObject>("Match3/ContentAssistant"));
        // The scene's main camera looks at the board; the input reads touches through it.
        GameObject fieldCamera = Host.CreateRoot("FieldCamera", typeof(Camera), typeof(FieldCamera));
        fieldCamera.tag = "MainCamera";
        Host.CreateRoot<AudioAssistant>();
        Host.CreateRoot<AnimationAssistant>();
        // The level editor (test builds): the runner beside the board's assistants, with an idle field
        // assistant of its own, which wakes before the board's so that the board's stays FieldAssistant.main.
        GameObject creator = new GameObject("Creator");
        CreatorMatch3Runner runner = creator.AddComponent<CreatorMatch3Runner>();
        runner.creatorFieldAssistant = creator.AddComponent<CreatorFieldAssistant>();
        runner.creatorFieldAssistant.enabled = false;
        runner.camera = fieldCamera.GetComponent<Camera>();
        runner.fieldAssistant = Host.CreateRoot<FieldAssistant>();
        runner.controlAssistant = Object.Instantiate(Resources.Load<GameObject>("Match3/ControlAssistant")).GetComponent<ControlAssistant>();
        Host.CreateRoot<BoostManager>();
        Object.Instantiate(Resources.Load<GameObject>("Match3/HUDController"));
        // The buttons of a test build (they show only when the game's settings say IsTest): finish the
        // level, open the level editor.
        FinishLevelButton finish = Host.CreateRoot("FinishLevelButton", typeof(RectTransform), typeof(Image), typeof(Button), typeof(FinishLevelButton))
            .GetComponent<FinishLevelButton>();
        finish.GetComponent<Button>().onClick.AddListener(finish.OnButtonClick);
        CreatorMatch3RunnerButton editor = Host.CreateRoot("CreatorButton", typeof(RectTransform), typeof(Image), typeof(Button), typeof(CreatorMatch3RunnerButton))
            .GetComponent<CreatorMatch3RunnerButton>();
        editor.GetComponent<Button>().onClick.AddListener(editor.OnButtonClick);
    }

    /// <summary>
    /// Loads the splash scene, presses Start on the start screen once the logo has played, and
    /// runs frames until the town map is up. Returns null when it is, else what it was still
    /// waiting for.
    /// </summary>
    public static string RunToMap(int maxFrames)
    {
        s_LogoPlayed = false;
        SceneManager.LoadScene(SplashScene);
        int start = Time.frameCount;

        if (!RunUntil(() => s_LogoPlayed && WindowOpen(UIConstants.WINDOW_START_SCREEN), maxFrames))
            return "the logo to play and the StartScreen window to open (it is " + WindowState(UIConstants.WINDOW_START_SCREEN) + ")";
        UIStartScreenWindow startScreen = UIMainController.Instance.GetWindow<UIStartScreenWindow>(UIConstants.WINDOW_START_SCREEN);
        Debug.Log("[host] pressing Start on the StartScreen window");
        if (!Pointer.Click(startScreen.StartButton))
            return "the StartScreen's Start button to take the click";

        if (!RunUntil(MapUpAcceptingNativeDialogs, maxFrames - (Time.frameCount - start)))
            return "the town map (GameController.GameStarted is " + GameController.GameStarted
                + ", the GameUI window is " + WindowState(UIConstants.WINDOW_GAME_UI)
                + ", the SceneLoadingScreen is " + WindowState(UIConstants.WINDOW_SCENE_LOADING_SCREEN) + ")";
        Debug.Log("[host] the town map is up after " + (Time.frameCount - start) + " frames; " + PlayerSummary());
        return null;
    }

    /// <summary>
    /// MapUp, while the player accepts each native Android dialog (the privacy policy) with its
    /// first button, as on a device.
    /// </summary>
    static bool MapUpAcceptingNativeDialogs()
    {
        foreach (AndroidJavaProxy dialog in AndroidJavaProxy.Pending.ToArray())
        {
            Debug.Log("[host] accepting the native dialog");
            dialog.Invoke("onFirstButtonClick", new object[0]);
        }
        return MapUp();
    }

    /// <summary>
    /// The town map is up: the game has started, its main window is open, and the loading screen
    /// has closed over the loaded map (GameController.InitLoad, set by FullCompleteLoading).
    /// </summary>
    public static bool MapUp()
    {
        return GameController.GameStarted && WindowOpen(UIConstants.WINDOW_GAME_UI)
            && GameController.HasInstance && GameController.Instance.InitLoad;
    }

    /// <summary>The player's save as the game holds it: level, coins, and when the save was begun.</summary>
    public static string PlayerSummary()
    {
        return "the player is at level " + GameController.Instance.GetMatch3Level()
            + " with " + GameController.Instance.GetCurrency(SoftCurrencyType.Coins)
            + " coins, in a save begun at " + StorageController.Instance.data.adjustData.adjustStats.firstEntryTime;
    }

    /// <summary>The player leaves the app: it pauses (the game saves), and a few frames let replies come in.</summary>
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
        Stopwatch clock = Stopwatch.StartNew();
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return true;
            Host.RunFrame();
            long ahead = (i + 1) * 1000L / 60 - clock.ElapsedMilliseconds;
            if (ahead > 0) Thread.Sleep((int)ahead);
        }
        return condition();
    }

    public static bool WindowOpen(string windowName)
    {
        return UIMainController.HasInstance && UIMainController.Instance.HasWindow(windowName)
            && UIMainController.Instance.GetWindow(windowName, false).IsWindowCompletelyOpen();
    }

    /// <summary>A window's state for the log: its WindowState, or "not there".</summary>
    public static string WindowState(string windowName)
    {
        if (!UIMainController.HasInstance || !UIMainController.Instance.HasWindow(windowName)) return "not there";
        return UIMainController.Instance.GetWindow(windowName, false).CurrentState.ToString();
    }
}
