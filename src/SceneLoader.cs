/*
 * Persistent singleton that drives scene changes, startup login and bundle loading. Load opens the
 * loading screen, waits until it is fully open, then runs LoadSceneAsync, which publishes progress
 * through a static value and raises OnSceneChanged when done; leaving Match3Scene unloads that
 * additive scene instead of loading a new one. Startup runs StartGame, the privacy policy, Login,
 * then server login with a ten-second ForceLogin fallback. LoadInitialBundles leads on to
 * ContinueStartGame, and the main scene comes from saved progress and is cached in
 * MainSceneSettings.
 */
using System;
using System.Collections;
using Assets.Scripts.Core;
using Assets.Scripts.Server;
using Ads;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoSingleton<SceneLoader>
{
	private UISceneLoadingScreen sceneLoadingScreen;
	public ScenesArraySO scenesSettings;
	/// <summary>
	/// Set while a Load call waits for the loading screen to open; further Load calls are ignored
	/// until it clears.
	/// </summary>
	private bool _loadingQueue;
	/// <summary>
	/// Static so GetSceneLoadingProgressValue can read it without an instance; it runs from 0 to 1.
	/// </summary>
	private static float _asyncProgress;
	public string LastSceneName = "SplashScreen";
	public string CurrentSceneName = string.Empty;
	public event Action<string, string> OnSceneChanged;
	private InitialBundlesLoader _initialBundlesLoader = new InitialBundlesLoader();
	/// <summary>
	/// Starts true; the scene load in ContinueStartGame waits while it stays true, until
	/// HideSplashScreen clears it.
	/// </summary>
	private bool splashScene = true;
	public bool SplashScene()
	{
		return splashScene;
	}
	public UISceneLoadingScreen SceneLoadingScreen
	{
		get
		{
			// Uses Unity's object truth test, so a destroyed window is fetched again.
			if (!sceneLoadingScreen)
			{
				sceneLoadingScreen = MonoSingleton<UIMainController>.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
			}

			return sceneLoadingScreen;
		}
	}

	public bool SceneLoadingScreenOpened()
	{
		return !SceneLoadingScreen.IsWindowCompletelyClosed();
	}
	
	public InitialBundlesLoader InitialBundlesLoader
	{
		get { return this._initialBundlesLoader; }
	}

	/// <summary>
	/// True from Login until OnLogin, StopWatchLogin or ForceLogin clears it; ForceLogin acts only
	/// while it is true.
	/// </summary>
	private bool _waitServer;

	/// <summary>
	/// Once ForceLogin has entered the game, a late OnLogin is ignored.
	/// </summary>
	private bool _forceLogin;
	private SceneSettings _mainSceneSettings;
	public SceneSettings MainSceneSettings
	{
		get
		{
			// ReSharper disable once Unity.NoNullPropagation
			if (_mainSceneSettings == null)
			{
				// Resolved lazily from the saved scene name; ChangeMainScene stores null there for
				// the default scene.
				var sceneName = GlobalStorageController.Instance.LocalStorage.GetLocalSaves().progressData.s;
				_mainSceneSettings = scenesSettings.GetSceneSettings(sceneName);
			}

			return _mainSceneSettings;
		}

		private set { _mainSceneSettings = value; }
	}

	protected override void Init()
	{
		var settings = ResourceManager.GetGeneralSettings();
		settings.UpdateServerDebugMode();
		Application.targetFrameRate = 60;
		// Registered once in Init, since this object survives scene loads through
		// DontDestroyOnLoad.
		SceneManager.activeSceneChanged += SceneManagerOnActiveSceneChanged;
		DontDestroyOnLoad(gameObject);
		FacebookActions.InitFbSdk();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		GameController.OnChapterSwitchEvent += UpdateBundles;
		SceneManager.sceneLoaded += OnSceneLoaded;
		AndroidUtils.RequestAdvertisingIdAsync();

		var backOfficeInitializer = new BackOfficeInitializer();
		backOfficeInitializer.InitBackOffice();
	}

	protected void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// Until main scene settings are cached, every loaded scene is made active; after that,
		// only the main scene is made active here.
		if (_mainSceneSettings == null || IsMainScene(scene.name))
		{
			SceneManager.SetActiveScene(scene);
		}
	}

	private void SceneManagerOnActiveSceneChanged(Scene arg0, Scene scene)
	{
		WebGLUtils.AppFocus();
		// The splash scene is unloaded as soon as the active scene moves away from it, and
		// activating Match3Scene closes the loading window.
		if ("SplashScreen".Equals(arg0.name))
		{
			SceneManager.UnloadSceneAsync("SplashScreen");
		}

		if ("Match3Scene".Equals(scene.name))
		{
			MonoSingleton<UIMainController>.Instance.GetWindow("SceneLoadingScreen").CloseWindow();
		}
	}

	public void Load(string name, LoadSceneMode mode = LoadSceneMode.Single)
	{
		// Ignored while an earlier Load is still waiting on the loading screen.
		if (_loadingQueue) return;

		_asyncProgress = 0;
		_loadingQueue = true;

		LastSceneName = CurrentSceneName;
		CurrentSceneName = name;

		if (LastSceneName == "Match3Scene")
		{
			// Leaving Match3Scene flags StorageController to reapply its data.
			StorageController.Instance.WaitForReapply = true;
		}

		// Without the UI controller or loading screen, the scene loads synchronously and the queue
		// flag clears at once.
		if (MonoSingleton<UIMainController>.HasInstance && SceneLoadingScreen != null)
		{
			SceneLoadingScreen.SceneName = name;
			MonoSingleton<UIMainController>.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen")
				.SwitchLoader("LoadingScreen");
			SceneLoadingScreen.OpenWindow();
			StartCoroutine(LoadAfterAnimation(name, () => !SceneLoadingScreen.IsWindowCompletelyOpen(), mode));
		}
		else
		{
			_loadingQueue = false;
			SceneManager.LoadScene(name, mode);
		}
	}

	private IEnumerator LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single,
		Func<bool> waitWhile = null)
	{
		if (waitWhile != null)
		{
			yield return new WaitWhile(waitWhile);
		}

		// Returning from Match3Scene does not load name: after half a second and once bundle
		// loading ends, it only unloads the additive Match3Scene.
		if (LastSceneName == "Match3Scene")
		{
			yield return new WaitForSeconds(0.5f);

			yield return new WaitWhile(_initialBundlesLoader.InLoadingBundles);

			yield return SceneManager.UnloadSceneAsync("Match3Scene");

			EventHelper.SafeCall(OnSceneChanged, LastSceneName, CurrentSceneName);
			_asyncProgress = 1f;
			yield break;
		}

		Debug.Log("Start scene load");

		_asyncProgress = 0;

		var _async = SceneManager.LoadSceneAsync(name, mode);

		// With allowSceneActivation left on, progress can pass 0.9 in one frame and reach 1, and
		// then no frame lands exactly at 0.9, so the loop waits only while progress is below 0.9.
		while (_async.progress < 0.9f)
		{
			_asyncProgress = _async.progress;
			yield return null;
		}

		Debug.Log("Scene activation");
		// Reported as 1 before activation finishes, so the screen can show full while isDone is
		// still false.
		_asyncProgress = 1f;

		while (!_async.isDone)
		{
			yield return null;
		}

		EventHelper.SafeCall(OnSceneChanged, LastSceneName, CurrentSceneName);
		Debug.Log("End scene load");
	}

	public void UpdateBundles()
	{
		_initialBundlesLoader.UpdateBundles(OnUpdateBundlesStartLoadCallback, OnUpdateBundlesLoadCallback);
	}

	public void LoadMainScene()
	{
		UpdateBundles();
		var mainScene = MainSceneSettings.sceneName;
		Load(mainScene);
	}

	public void ChangeMainScene(string sceneName)
	{
		StorageController.Instance.SaveAll();

		// Временный костыль для сокращения потребления RAM
		bool lowMemory = SystemInfo.systemMemorySize < MonoSingleton<GameController>.Instance.GameSettings.memoryForUnload;
		// Devices with less system memory, in megabytes, than memoryForUnload queue scene unload
		// tasks.
		if (lowMemory)
		{
			_initialBundlesLoader.CreateUnloadSceneTasks();
		}

		MainSceneSettings = scenesSettings.GetSceneSettings(sceneName);
		var data = StorageController.Instance.data;
		// The default scene is stored as null, so ContinueStartGame treats it as no saved scene
		// and loads MAIN_SCENE.
		data.progressData.s = MainSceneSettings.defaultScene ? null : MainSceneSettings.sceneName;
		MainSceneSettings.ChangeScene();
	}

	public void ReloadMainScene()
	{
		// Clearing the cache makes the getter resolve the scene again from local saves.
		this.MainSceneSettings = null;
		LoadMainScene();
	}

	public void LoadMatch3()
	{
		// With the next-button setting on and Match3Scene already current, Match3 reloads in
		// place; otherwise it loads additively through Load.
		if (ResourceManager.GetGameSettings().useNextButtonInMatch3 && CurrentSceneName == "Match3Scene")
		{
			this.ReloadMatch3Scene();
		}
		else
		{
			Load("Match3Scene", LoadSceneMode.Additive);
		}
	}

	public void ReloadMatch3Scene()
	{
		this.StartCoroutine(this.ReloadMatch3SceneRoutine());
	}

	/// <summary>
	/// Opens the loading screen, waits until it is fully open, unloads and reloads Match3Scene
	/// additively, then closes the screen; this path goes around Load and its queue flag.
	/// </summary>
	private IEnumerator ReloadMatch3SceneRoutine()
	{
		this.SceneLoadingScreen.OpenWindow();
		_asyncProgress = 0;
		while (!this.SceneLoadingScreen.IsWindowCompletelyOpen())
		{
			yield return null;
		}

		yield return SceneManager.UnloadSceneAsync("Match3Scene");
		yield return this.StartCoroutine(this.LoadSceneAsync("Match3Scene", LoadSceneMode.Additive));
		this.SceneLoadingScreen.CloseWindow();
	}

	public void TryStartMatch3(bool fromMatch3 = false)
	{
		UIGameWindow gameUi = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
		if (gameUi != null)
		{
			gameUi.ShowHUD();
		}

		// With hearts left, the game saves and loads Match3; otherwise the more-lives popup opens
		// and, if accepted while GameUI still exists, the start is tried again.
		if (MonoSingleton<GameController>.Instance.GetHearts() > 0)
		{
			MonoSingleton<StorageController>.Instance.SaveAll(fromMatch3);
			if (FadeManager.Instance != null)
			{
				FadeManager.Instance.Fade(true, 0.6f);
			}

			LoadMatch3();
		}
		else
		{
			var uiMoreLives = MonoSingleton<UIMainController>.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
			uiMoreLives.OpenPopup(result =>
			{
				if (MonoSingleton<UIMainController>.Instance.HasWindow("GameUI") &&
				    result.CallbackType == PopupCallbackType.Accepted)
				{
					TryStartMatch3();
				}
			});
		}
	}

	public void StartFacebook()
	{
		FacebookActions.OnGetLoginFromServerWithFacebookCallback = this.FbLoginCallBack;
		FacebookActions.InitFbWebSdk();
	}

	public void FbLoginCallBack()
	{
		// Cleared on the first call, so one StartFacebook leads to at most one StartGame.
		FacebookActions.OnGetLoginFromServerWithFacebookCallback = null;
		StartGame(true);
	}

	public void StartGame()
	{
		StartGame(false);
	}

	private void StartGame(bool fbLoginRequired)
	{
		// A required Facebook login that failed is only logged, and startup stops there.
		if (fbLoginRequired && !FacebookActions.IsFacebookLoggedIn())
		{
			Debug.Log("Problem with FB Login");
		}
		else
		{
			if (PrivacyPolicyUtils.HasPrivacyPolicyKey && PrivacyPolicyUtils.IsPrivacyPolicyShown)
			{
				Login();
			}
			else
			{
				// True only when no data.json exists under the persistent data path.
				bool checkVersion = !System.IO.File.Exists(Application.persistentDataPath + "/data.json");
				PrivacyPolicyUtils.TryShowPrivacyPolicy(Login, checkVersion);
			}
		}
	}

	private void Login()
	{
		_waitServer = true;

		var dorberoIdInitializer = new DorberoIdInitializer();
		dorberoIdInitializer.InitDorberoId(OnDorberoIdInitCompleted);
	}

	private void OnDorberoIdInitCompleted()
	{
		// Race between the two paths: if OnLogin runs first it clears _waitServer, so ForceLogin
		// returns at once; if ForceLogin fires first it sets _forceLogin, so OnLogin returns.
		InvokeHelper.Invoke(ForceLogin, 10f);
		GameServer.Instance.Login(OnLogin, StopWatchLogin);
	}

	public void OnLogin()
	{
		if (_forceLogin)
		{
			return;
		}

		Debug.Log("OnLogin");
		_waitServer = false;

		if (FacebookActions.IsFacebookLoggedIn())
		{
			FacebookActions.FacebookGetFriendsList();
		}

		Server.Instance.EnterGame();
	}

	public void ForceLogin()
	{
		if (!_waitServer)
		{
			return;
		}

		Debug.Log("OnForceLogin");
		_waitServer = false;
		_forceLogin = true;
		if (FacebookActions.IsFacebookLoggedIn())
		{
			FacebookActions.FacebookGetFriendsList();
		}

		Server.Instance.ForceEnterGame();
	}

	protected void StopWatchLogin()
	{
		_waitServer = false;
	}

	public void LoadInitialBundles()
	{
		// If the main scene is not available, its bundle is loaded first and this method is passed
		// as the callback to run again.
		if (!MainSceneSettings.Available())
		{
			LoadSceneBundle(LoadInitialBundles);
			return;
		}

		// The start callback switches the screen to resource mode and begins ContinueStartGame.
		_initialBundlesLoader.LoadInitialBundles(OnInitialAssetsStartLoadCallback, OnInitialAssetsLoadCallback);
	}

	public void LoadSceneBundle(Action callback = null)
	{
		_initialBundlesLoader.LoadSceneBundle(OnUpdateBundlesStartLoadCallback, callback);
	}

	public float GetBundlesLoadingProgressValue()
	{
		return _initialBundlesLoader.GetProgressValue();
	}

	public int GetBundlesTotalSize()
	{
		return _initialBundlesLoader.GetBundlesTotalSize();
	}

	public static float GetSceneLoadingProgressValue()
	{
		return _asyncProgress;
	}

	public void ContinueStartGame()
	{
		CurrentSceneName = GameConstants.MAIN_SCENE;
		var scene = GlobalStorageController.Instance.LocalStorage.GetLocalSaves().progressData.s;
		MainSceneSettings = scenesSettings.GetSceneSettings(scene);
		// A null or empty saved scene falls back to MAIN_SCENE; both loads wait on SplashScene.
		if (String.IsNullOrEmpty(scene))
		{
			StartCoroutine(LoadSceneAsync(GameConstants.MAIN_SCENE, LoadSceneMode.Additive, SplashScene));
		}
		else
		{
			StartCoroutine(LoadSceneAsync(scene, LoadSceneMode.Additive, SplashScene));
		}
	}

	private void OnInitialAssetsStartLoadCallback()
	{
		SceneLoadingScreen.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Resources);
		ContinueStartGame();
	}

	private void OnUpdateBundlesStartLoadCallback()
	{
		SceneLoadingScreen.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Resources);
	}

	private void OnUpdateBundlesLoadCallback()
	{
		SceneLoadingScreen.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);
	}

	private void OnInitialAssetsLoadCallback()
	{
		SceneLoadingScreen.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);
	}

	private IEnumerator LoadAfterAnimation(string name, Func<bool> isAnimationPlaying, LoadSceneMode mode = LoadSceneMode.Single)
	{
		while (isAnimationPlaying())
		{
			yield return null;
		}

		// Cleared only once the screen is fully open, so another Load can be accepted while the
		// actual scene load runs.
		_loadingQueue = false;

		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log(_loadingQueue);
		}

		InvokeHelper.Invoke(this.AfterLoadScene, LoadSceneAsync(name, mode));
	}

	/// <summary>
	/// Closes the loading screen only when the current scene is Match3Scene.
	/// </summary>
	private void AfterLoadScene()
	{
		if (CurrentSceneName == "Match3Scene")
		{
			if (SceneLoadingScreen)
			{
				SceneLoadingScreen.CloseWindow();
			}
		}
	}

	public void ShowLoadingScreen()
	{
		if (SceneLoadingScreen != null)
		{
			SceneLoadingScreen.OpenWindow();
			SceneLoadingScreen.ShowWindowImmediately();
			MonoSingleton<UIMainController>.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen")
				.SwitchLoader("FirstLoadingScreen");
		}
	}

	public void HideSplashScreen()
	{
		splashScene = false;
	}

	public void ShowSplashScreen()
	{
		splashScene = true;
	}

	public bool IsMainScene()
	{
		return IsMainScene(SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// False when MainSceneSettings is missing; otherwise an exact, case-sensitive name comparison.
	/// </summary>
	public bool IsMainScene(string sceneName)
	{
		// ReSharper disable once Unity.NoNullPropagation
		return !(!MainSceneSettings || !MainSceneSettings.sceneName.Equals(sceneName));
	}
}
