using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Match3Engine.Core.EventSystem;
using EventManager = Match3Engine.Core.EventSystem.EventManager;
#if RALSARIO_IAP_SUPPORT
using UnityEngine.Purchasing;
#endif
using Assets.Scripts.UI;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using CharacterSystem;
using Culling;
using Notifications;
using UnityEngine;
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine.UI;
using InGameEvents;
using InGameEvents.Storage;

public class GameController : MonoSingleton<GameController>
{
    private static event Action m_OnGameReady;

    public static event Action OnGameReady
    {
        add
        {
            if (GameStarted)
            {
                value.Invoke();
            }
            else
            {
                m_OnGameReady += value;
            }
        }
        remove
        {
            m_OnGameReady -= value;
        }
    }

    public static bool GameStarted { get; private set; }

    public static event Action OnChapterSwitchEvent;

    public static event Action<string> OnSceneLoaded;
    public event GameEventDelegate<GameEventArgs> ProgressLoaded;
    public event GameEventDelegate<ValueChangedArgs<int>> HeartsChanged;
    public event GameEventDelegate<ValueChangedArgs<int>> CoinsChanged;
    public event GameEventDelegate<ValueChangedArgs<int>> StarsChanged;
    public event Action<SoftCurrencyType, ValueChangedArgs<int>> OnCurrencyChanged;
    public event Action OnUpdateCurrencyChanged;

    public event GameEventDelegate<ValueChangedArgs<int>> Mathc3LevelChanged;
    public event Action<bool> OnMatch3Completed;

    public Action OnLoseLife;
    
    public Action OnMainSceneLoaded;

    private Products.ProductsPackStorage productsPackStorage;

    public Products.ProductsPackStorage ProductPackStorage
    {
        get
        {
            if (!productsPackStorage)
            {
                productsPackStorage =
                    AssetBundlesLoader.Instance.GetSettingsAsset<Products.ProductsPackStorage>("settings", null,
                        "ProductsPackStorage");
            }

            return productsPackStorage;
        }
    }

    public int AbsenceTimeInSeconds { get; private set; }

    /// <summary>
    /// The same absence in whole minutes.
    /// </summary>
    public int AbsenceTimeInMinutes
    {
        get { return AbsenceTimeInSeconds / 60; }
    }
    public bool InitLoad { get; private set; }

    public JournalController Journal { get; private set; }

    public NotificationsController Notifications { get; private set; }

    public LocationController Locations { get; set; }

    public FUEController FUE { get; set; }

    public SpecialOffersController SpecialOffers { get; set; }

    public InGameEvents.EventController EventController { get; set; }

    public AnimalAreaController AnimalAreaController { get; set; }

    public Business.BuildManager BuildManager { get; protected set; }

    public Teams.TeamsController TeamsController { get; set; }

    public RepairSaveManager RepairSaveManager { get; set; }

    public UINotificationController UINotificationController { get; private set; }

    public GameSettings GameSettings { get; protected set; }

    public BoostersSettings BoostersSettings { get; protected set; }

    public LevelBoostersSettingsPack LevelBoosterSettings { get; protected set; }

    public WaypointsManager WaypointsManager { get; set; }

    public Rating.RatingController RatingController { get; set; }
    public Referrals.ReferralsController ReferralsController { get; private set; }
    public TournamentCup.CupController CupController { get; set; }

    private GameSettings _settings;

    private readonly Dictionary<string, BaseCharacter> _characters = new Dictionary<string, BaseCharacter>();
    private readonly List<AnimationObject> _animationObjects = new List<AnimationObject>();
    private List<UserData.UserInput> _userInput = new List<UserData.UserInput>();
    BaseCharacter _mainCharacter;
    private readonly List<BoosterType> _selectedBoosters = new List<BoosterType>();
    public bool wasLoadedFromMatch3;
    public int sessionAttempts;

    public Action<bool> OnIsInfiniteLivesChange;

    private bool isInfiniteLives = false;
    private int additionalHearts = 0;

    protected bool _softReset;

    public bool IsInfiniteLives
    {
        get
        {
            return isInfiniteLives;
        }
        set
        {
            if (value != isInfiniteLives)
            {
                isInfiniteLives = value;
                EventHelper.SafeCall(OnIsInfiniteLivesChange, isInfiniteLives);
            }
        }
    }

    public int MaxHearts
    {
        get
        {
            return GameSettings.maxHearts + additionalHearts;
        }
        set
        {
            additionalHearts = value - GameSettings.maxHearts;
        }
    }
    
    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
        _ = LogSystem.LogManager.Instance;
    }

    private void Reset()
    {
        StorageController.Instance.WaitForReapply = true;

        _characters.Clear();

        Debug.LogFormat("GameController start {0}", Time.realtimeSinceStartup);

        AnalyticsController.Instance.Call<ITutorialHandler>(x => x.TutorialSequence("GAMECONTROLLER_1"));
        if (!ActionManager.Instance.IsSceneChanging)
        {
            Journal = new JournalController();
            Journal.ReadData();
        }

        Notifications = new NotificationsController();

        FUE = new FUEController();
        Locations = new LocationController();

        AnalyticsController.Instance.Call<ITutorialHandler>(x => x.TutorialSequence("GAMECONTROLLER_2"));

        GetUserProgress();

        SocialServices.Init();

        MonoSingleton<Achievements>.CreateInstance(true);
        if (ActionManager.HasInstance && ActionManager.Instance.IsRunning && !ActionManager.Instance.IsSceneChanging)
        {
            ActionManager.Instance.Stop();
        }

        if (QuestSystem.HasInstance && !ActionManager.Instance.IsSceneChanging)
        {
            QuestSystem.Instance.Initialize();
        }

        MonoSingleton<Ads.AdvertisementManager>.CreateInstance(true);

        if (RequestsManager.HasInstance && RequestsManager.Instance.requests != null)
        {
            RequestsManager.Instance.requests.Clear();
        }
        else
        {
            MonoSingleton<RequestsManager>.CreateInstance(true);
        }

        AnimalAreaController = new AnimalAreaController();
        AnimalAreaController.LoadFromQuestSystem(QuestSystem.Instance);

        BuildManager = MonoSingleton<Business.BuildManager>.Instance;
        BuildManager.OnInit();

        UINotificationController = new UINotificationController();

        AnalyticsController.Instance.Call<ITutorialHandler>(x => x.TutorialSequence("GAMECONTROLLER_3"));

        if (!MonoSingleton<Training.TrainingController>.HasInstance)
        {
            MonoSingleton<Training.TrainingController>.CreateInstance(true);
        }

        MonoSingleton<Shop.ShopController>.CreateInstance(true);

        if (!MonoSingleton<DailyBonusController>.HasInstance)
        {
            MonoSingleton<DailyBonusController>.CreateInstance(true);
        }

        WaypointsManager = new WaypointsManager(SceneLoader.Instance.MainSceneSettings.Waypoints);

        StorageController.Instance.data.Apply();
        QuestSystem.Instance.RunZeroQuests();

        BuildManager.LoadBuildings();

        CheckLastSession();

        AnalyticsController.Instance.Call<ITutorialHandler>(x => x.TutorialSequence("GAMECONTROLLER_4"));

        if (!MonoSingleton<SharingManager>.HasInstance)
        {
            MonoSingleton<SharingManager>.CreateInstance(true);
        }

        if (IsMatch3Entered())
        {
            AnalyticsController.Instance.Call<ILevelHandler>(x => x.LevelAbort());
            Match3Entered(false);
        }

        if (IsMatch3LevelWasStarted())
        {
            if (StorageController.Instance.Progress.mlt != Match3Type.EventWithOwnCurrency.ToString())
            {
                TrySubstractHeart();
            }

            wasLoadedFromMatch3 = true;
            string levelKey = StorageController.Instance.Progress.mk;
            int newFails = GetMatch3Fails(levelKey) + 1;
            SetMatch3Fails(levelKey, newFails);
        }

        AbsenceTimeInSeconds = DateTimeUtils.GetCurrentTime() - StorageController.Instance.GetLastSessionTime();

        if (FacebookActions.IsFacebookLoggedIn())
        {
            StorageController.Instance.Progress.EverLoginToFacebook = true;
        }
        else
        {
            FacebookActions.OnFbLogin += OnFbLogin;
            FacebookActions.OnFbLogout += OnFbLogout;
        }

        UINotificationController.Init();
        UpdateCurrencyChanged();

        if (!MonoSingleton<Tooltips.TooltipsController>.HasInstance)
        {
            MonoSingleton<Tooltips.TooltipsController>.CreateInstance(true);
        }

        AnalyticsController.Instance.Call<ITutorialHandler>(x => x.TutorialSequence("GAMECONTROLLER_5"));

        RepairSaveManager = new RepairSaveManager(SceneLoader.Instance.MainSceneSettings.QuestsDatabase);
        if (!ActionManager.Instance.IsRunning || ActionManager.Instance.IsSceneChanging)
        {
            RepairSaveManager.RepairSave();
        }

        StorageController.Instance.SpawnSavedCharacters();
        if (ActionManager.Instance.IsRunning)
        {
            DisableCharacters();
        }

        StorageController.Instance.WaitForReapply = false;

        if (!MonoSingleton<Match3AnalyiticsController>.HasInstance)
        {
            MonoSingleton<Match3AnalyiticsController>.CreateInstance(true);
        }

        if (!TeamsController)
        {
            TeamsController = AssetBundlesLoader.Instance
                .GetSettingsAsset<Teams.TeamsController>("settings", null, "TeamsController");
            TeamsController.Init(GameServer.Instance.GetActualId, GameServer.Instance);
        }
        else if (!ActionManager.Instance.IsSceneChanging)
        {
            TeamsController.Init(GameServer.Instance.GetActualId, GameServer.Instance);
        }

        if (!RatingController)
        {
            RatingController = AssetBundlesLoader.Instance
                .GetSettingsAsset<Rating.RatingController>("settings", null, "RatingController");
            RatingController.Init();
        }
        else
        {
            RatingController.ReInit();
        }

        if (!ReferralsController)
        {
            ReferralsController = AssetBundlesLoader.Instance
                .GetSettingsAsset<Referrals.ReferralsController>("settings", null, "ReferralsController");
            ReferralsController.Init();
        }
        string playerId = GameServer.Instance.GetActualId;
        RALSARIO.PushNotifications.PushNotificationsManager.GetInstance().Init(playerId);

        if (CupController == null)
        {
            TournamentCup.CupSettings settings = AssetBundlesLoader
                .Instance.GetSettingsAsset<TournamentCup.CupSettings>("settings", null, "CupSettings");

            CupController = new TournamentCup.CupController(settings);
        }
    }

    public void CheckLastSession()
    {
        int sessionData = StorageController.Instance.data.adjustData.lastSessionData;
        if (sessionData > 0)
        {
            AnalyticsController.Instance.Call<ISessionHandler>(x => x.SessionTime(sessionData));
        }
    }

    public event Action OnSoftReset;

    public void SoftReset()
    {
        if (!ActionManager.Instance.IsSceneChanging)
        {
            EventController.Clear();
        }

        UIMainController.Instance.AutoCloseAllWindow();

        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        if (gameWindow != null)
        {
            gameWindow.ShowHUD();

            if (!ActionManager.Instance.IsSceneChanging)
            {
                gameWindow.eventNotificationController.RemoveAllNotifications();
            }
        }

        StorageController.Instance.WaitForReapply = true;

        ClearAnimationObjList();

        GameStarted = false;
        _softReset = true;
    }

    protected void OnStartAfterReset()
    {
        _softReset = false;
        Reset();

        EventController.Restart();

        Locations.LoadLocationAssets();
        LoadStartCharactersIdles();

        InitABTesting();
        InitMaxLevel();

        GameStart();
        EventHelper.SafeCall(OnSoftReset);
    }

    public void CompleteLoading()
    {
        if (SceneLoader.Instance.IsMainScene() && !ActionManager.Instance.IsRunning)
        {
            if (FUE != null)
            {
                FUE.TryShowScheduledFUE();
            }

            if (!InitLoad)
            {
                RepairSaveManager.RepairFUE();
            }
        }

        InitLoad = true;
    }

    public void FullCompleteLoading()
    {
        if (SceneLoader.Instance.IsMainScene())
        {
            CompleteLoading();

            if (DailyBonusController.Instance.Settings.oldDailyBonus)
            {
                CheckForReturnBonus();
            }

            if (DailyBonusController.Instance.Settings.newDailyBonus && !ActionManager.Instance.IsRunning)
            {
                DailyBonusController.Instance.RefreshBonusSystem();
            }

            UnityEngine.Debug.Log("FullCompleteLoading");
        }

        EventHelper.SafeCall(OnSceneLoaded, SceneLoader.Instance.CurrentSceneName);
    }

    private void Start()
    {
        SceneLoader.Instance.InitialBundlesLoader.OnLoaded += OnStart;
    }
    
    private void OnStart()
    {
        if (!StorageController.HasInstance)
        {
            StorageController.CreateInstance(false);
        }

        GameSettings = ResourceManager.GetGameSettings();

        BoostersSettings = AssetBundlesLoader.Instance
            .GetBoosterSettings(null, "BoosterSettings");

        LevelBoosterSettings = AssetBundlesLoader.Instance.GetLevelBoosterSettingsPack(null, "LevelBoostersSettingsPack");

#if UNITY_IOS
        if (GameSettings.ScreenNeverSleep)
        {
            Screen.sleepTimeout = -1;
        }
        else
        {
            Screen.sleepTimeout = -2;
        }
#endif

        Reset();
        GameStart();

        IapController.CreateInstance(true);
        IapController.Instance.ReadAdditionalProductsData();
        SpecialOffers = new SpecialOffersController();

        EventController = new InGameEvents.EventController(
            GameServer.Instance.EventServer,
            new EventStorageHandler());
        EventController.Init(
            AssetBundlesLoader.Instance.GetSpecialEventsSettings());

        Match3LevelStarted(false);

        Locations.LoadLocationAssets();

        SceneLoader.Instance.OnSceneChanged += SceneManager_activeSceneChanged;

        LoadStartCharactersIdles();

        Notifications = new NotificationsController();

        InitABTesting();
        InitMaxLevel();

        if (IapController.Instance.PaymentSystem is AppStorePaymentSystem)
        {
            var appStorePaymentSystem = IapController.Instance.PaymentSystem as AppStorePaymentSystem;
            appStorePaymentSystem.ProcessPromotedPurchases();
        }

        DTOBalance data = new DTOBalance();
        data.currency = new Dictionary<int, int>(StorageController.Instance.Progress.Currency);
        data.isDepositor = StorageController.Instance.IAPHistory.IsDepositor();
        data.booster = GetBoosters();
        data.totalFriendsCount = FacebookActions.GetFacebookFriendsCount();
        StorageController.Instance.data.adjustData.AddSession();
        AnalyticsController.Instance.Call<IEnterHandler>(x => x.Balance(data));
        AnalyticsController.Instance.Call<IEnterHandler>(x => x.Registration());
        AnalyticsController.Instance.Call<IEnterHandler>(x => x.Disconnect());
        AnalyticsController.Instance.Call<IEnterHandler>(x => x.Connect());
        AnalyticsController.Instance.Call<IEnterHandler>(x => x.Login());
        AnalyticsController.Instance.Call<IEnterHandler>(x => x.UserProfile(string.Empty, 1));

        if (!HasPush)
        {
            var tooltip = MonoSingleton<Tooltips.TooltipsController>.Instance.GetTooltip<Tooltips.TooltipPushEnable>();
            int levelMatch3 = GetMatch3Level(tooltip.levelInfo.match3TypeKey, tooltip.levelInfo.match3Type);
            if (levelMatch3 > tooltip.levelInfo.match3Level)
            {
                EnablePushNotifications();
            }
        }

        InvokeProgressLoaded(new GameEventArgs());

        GameSettings.CheckForGameUpdates();
    }

    public static void GameStart()
    {
        GameStarted = true;
        EventHelper.SafeCall(m_OnGameReady);
        m_OnGameReady = null;
    }

    private void LoadStartCharactersIdles()
    {
        MoveCameraToMainCharacter();

        if (_characters.Count == 0)
        {
            return;
        }

        foreach (var character in _characters)
        {
            if (character.Value.CharacterAI)
            {
                character.Value.CharacterAI.LoadStartGameActions();
            }
        }
    }

    private void OnFbLogin(bool succes)
    {
        UnityEngine.Debug.Log("OnFbLogin " + succes.ToString());
        if (succes)
        {
            StorageController.Instance.Progress.EverLoginToFacebook = true;
            FacebookActions.SendUserProfile();

            if (AnalyticsController.HasInstance)
            {
                var levelId = GetMatch3Level(string.Empty, Match3Type.Default);
                StorageController.Instance.data.adjustData.AddLogin();
                AnalyticsController.Instance.Call<IEnterHandler>(x => x.ConnectToFacebook(levelId));
            }
        }
    }

    private void OnFbLogout()
    {
        if (AnalyticsController.HasInstance)
        {
            var levelId = GetMatch3Level(string.Empty, Match3Type.Default);
            AnalyticsController.Instance.Call<IEnterHandler>(x => x.DisconnectFacebook(levelId));
        }
    }

    public void EnablePushNotifications()
    {
        PushEnabled = true;

        Debug.Log("EnablePushNotifications");
    }

    public void DisablePushNotifications()
    {
        PushEnabled = false;

        Debug.Log("DisablePushNotifications");
    }

    public static bool HasPush => PlayerPrefs.HasKey(Constants.PushDisableKey);

    public static bool PushEnabled
    {
        get
        {
            int notificationsEnabled = PlayerPrefs.GetInt(Constants.PushDisableKey);

            return !HasPush || notificationsEnabled != 1;
        }
        set
        {
            PlayerPrefs.SetInt(Constants.PushDisableKey, value == true ? 0 : 1);

            PlayerPrefs.Save();
        }
    }

    private void SceneManager_activeSceneChanged(string prevScene, string newScene)
    {
        if (prevScene == "SplashScreen")
        {
            return;
        }

        if (_softReset)
        {
            SceneLoader.Instance.InitialBundlesLoader.OnLoaded += OnStartAfterReset;
            return;
        }

        if (SceneLoader.Instance.IsMainScene(newScene))
        {
            CameraController.Instance.Enable();
            ActionManager.Instance.Pause(false);
            EnableCharactersGO();
            LocationAssetManager.Instance.ShowAssets(true);
            Input.multiTouchEnabled = true;
            Locations.LoadLocationAssets();

            if (StorageController.Instance.isReady)
            {
                StorageController.Instance.WaitForReapply = false;
            }

            ClearSelectedBoosters();

            EventHelper.SafeCall(OnMainSceneLoaded);
            OnMainSceneLoaded = null;

            QuestSystem.Instance.UpdateFromLoadScene();

            var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

            if (gameWindow != null)
            {
                gameWindow.UpdateMatch3Button();
            }

            MoveCameraToMainCharacter();

            if (EventController != null)
            {
                EventController.UpdateEvents();
            }

            if (SpecialOffers != null)
            {
                SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
            }
        }

        Debug.LogWarning("is after winning: " + StorageController.Instance.Progress.WinningStreak);
        if (prevScene == "Match3Scene" && SceneLoader.Instance.IsMainScene(newScene))
        {
            Tooltips.TooltipsController.Instance.ShowTooltip();
            EventHelper.SafeCall(OnMatch3Completed, StorageController.Instance.Progress.WinningStreak > 0);
        }

        if (newScene == "Match3Scene")
        {
            CameraController.Instance.Disable();
            ActionManager.Instance.Pause(true);
            DisableCharactersGO();
            LocationAssetManager.Instance.ShowAssets(false);
        }
    }

    public void MoveCameraToMainCharacter()
    {
        if (_mainCharacter != null)
        {
            CameraController camera = CameraController.Instance;
            if (camera != null)
            {
                camera.MoveCameraByTargetPosition(_mainCharacter.transform.position, camera.defaultLerpValue, CameraController.CommandPriority.Default);
            }
        }
    }

    public void Match3Entered(bool entered)
    {
        StorageController.Instance.Progress.Match3Entered = entered;
    }

    public void Match3LevelStarted(bool started)
    {
        StorageController.Instance.Progress.Match3LevelStarted = started;
    }

    public bool IsMatch3Entered()
    {
        return StorageController.Instance.Progress.Match3Entered;
    }

    public bool IsMatch3LevelWasStarted()
    {
        return StorageController.Instance.Progress.Match3LevelStarted;
    }

    public void QuitMatch3Level()
    {
        HUDController.HideHUD();
        HUDController.HideAllAlice();

        ActionManager.Instance.Pause(false);

        Match3Engine.SessionAssistant.main.EndSession();

        Match3LevelStarted(false);
        Match3Entered(false);
        StorageController.Instance.SaveAll(true);
        SceneLoader.Instance.LoadMainScene();
    }

    private void Update()
    {
        if (GameStarted)
        {
            UpdateGame();
        }
    }

    private void InitABTesting()
    {
        ABTestData data = StorageController.Instance.data.abData;
        List<string> tickets = GameServer.Instance.GetABTestGroupIds();
        string groupId = GetABTestGroupId();

        if (tickets.Count > 0)
        {
            groupId = tickets[UnityEngine.Random.Range(0, tickets.Count)];
            data.groupId = groupId;
            data.level = 0;
        }
        else
        {
            data.groupId = string.Empty;
            data.level = 0;
        }

        EventsABTesting();
    }

    private void InitMaxLevel()
    {
        List<LoginResponse.MaxLevelData> maxLevelData = GameServer.Instance.GetMaxLevelData();
        int buildVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        foreach (LoginResponse.MaxLevelData data in maxLevelData)
        {
            if ((data.bmin == 0 || buildVersion >= data.bmin) && (data.bmax == 0 || buildVersion <= data.bmax))
            {
                if (data.dep != 0 && data.ndep != 0 && GameSettings.getMaxLevelFromServer)
                {
                    int maxLevel = StorageController.Instance.IAPHistory.IsDepositor() ? data.dep : data.ndep;
                    GameSettings.MaxMatch3Levels.Find(x => x.type == Match3Type.Default && x.key == string.Empty).level = maxLevel;
                }
            }
        }
    }

    private void EventsABTesting()
    {
        List<string> listIds = GameServer.Instance.GetABTestEventIds();

        ABTestEventData abEventData = StorageController.Instance.data.abEventData;

        if (!string.IsNullOrEmpty(abEventData.id))
        {
            
            if (abEventData.ids.Find(x => x == abEventData.id) == null)
            {
                abEventData.ids.Add(abEventData.id);
            }

            abEventData.id = string.Empty;

        }

        if (listIds.Count == 0)
        {
            foreach (var data in abEventData.ids)
            {
                AnalyticsController.Instance.Call<IAbEventTestHandler>(x => x.EndAbGroup(new DTOABGroup(data)));
            }
            
            abEventData.ids.Clear();
        }
        else
        {
            foreach (var oldData in abEventData.ids)
            {
                string result = listIds.Find(x => x == oldData);

                if (result == null)
                {
                    AnalyticsController.Instance.Call<IAbEventTestHandler>(x => x.EndAbGroup(new DTOABGroup(oldData)));
                }
            }

            foreach (var newData in listIds)
            {
                string result = abEventData.ids.Find(x => x == newData);

                if (result == null)
                {
                    AnalyticsController.Instance.Call<IAbEventTestHandler>(x => x.SetAbGroup(new DTOABGroup(newData)));
                }
            }

            abEventData.ids = listIds;
        }
       
    }

    public string GetABTestGroupId()
    {
        return StorageController.Instance.data.abData.groupId;
    }

    public int GetABTestVariant()
    {
        return StorageController.Instance.data.abData.variant;
    }

    #region UserInput

    public List<UserData.UserInput> GetUserInputDict()
    {
        return _userInput;
    }

    public void SetUserInputDict(List<UserData.UserInput> value)
    {
        _userInput = value;
    }

    public string GetUserInput(string key)
    {
        return _userInput.Find(x => x.key.Equals(key)).name;
    }

    public void SetUserInput(string key, string value)
    {
        if (key == string.Empty)
        {
            return;
        }

        int indexOf = _userInput.FindIndex(x => x.key.Equals(key));
        if (indexOf != -1)
        {
            UserData.UserInput data = _userInput[indexOf];
            data.name = value;
            _userInput[indexOf] = data;
            return;

        }

        _userInput.Add(new UserData.UserInput() { key = key, name = value });
        StorageController.Instance.SaveAll(false);
    }

    #endregion

    public void ResetAbsenceTime()
    {
        AbsenceTimeInSeconds = 0;
    }

    public void GetUserProgress()
    {
        StorageController.Instance.ReadAll();
        InvokeProgressLoaded(new GameEventArgs());
    }

    public void CompleteMatch3Level(List<Match3Level.LevelReward> rewards)
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            AddCurrency(rewards[i].count, rewards[i].type, true, false);
            KeyValuePair<int, string> productIdAndName = AnalyticsConstants.GetProductByCurrency(rewards[i].type);
            AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct
            {
                productId = productIdAndName.Key,
                productName = productIdAndName.Value,
                movement_source_type_id = AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type),
                product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD,
                amount = rewards[i].count,
                movement_source_id = "Match3",
                action = AnalyticsConstants.ProductMovementAction.Received,
                triggerId = LevelLoadController.CurrentLevel.ToString(),
                triggerSourceId = LevelLoadController.Match3Type != Match3Type.Default ? LevelLoadController.Match3Type + "_" + LevelLoadController.LevelKey : Match3Type.Default.ToString(),
                product_balance = GetCurrency(rewards[i].type)
            }));
        }

        MonoSingleton<Match3AnalyiticsController>.Instance.abGroupName = string.Empty;
        MonoSingleton<Match3AnalyiticsController>.Instance.abGroupVariant = 0;

        switch (LevelLoadController.Match3Type)
        {
            case Match3Type.Training:
            case Match3Type.Additional:
            case Match3Type.Business:
            case Match3Type.Event:
                var data = GetMatch3Data(LevelLoadController.LevelKey, LevelLoadController.Match3Type);
                data.level++;
                data.fails = 0;
                break;
            default:
                AddMatch3Level();
                break;
        }

        AddBoostersReward();

        StorageController.Instance.Progress.WinningStreak++;
        StorageController.Instance.Progress.LosingStreak = 0;
        sessionAttempts++;

        LevelLoadController.Completed = true;

        var match3Type = LevelLoadController.Match3Type;
        var levelKey = LevelLoadController.LevelKey;
        var level = LevelLoadController.CurrentLevel + 1;
        var stage = "st" + level.ToString("D3");
        var groupId = GetABTestGroupId();

        var variant = LevelLoadController.GetABTestVariant(
            match3Type,
            levelKey,
            groupId,
            stage);

        bool hasVariant = variant != null;
        var data2 = new DTOLevel()
        {
            failed = false,
            type = match3Type,
            key = levelKey,
            levelId = level,
            ABGroupName = hasVariant ? groupId : string.Empty,
            ABVariant = hasVariant ? variant.id : 0
        };
        AnalyticsController.Instance.Call<ILevelHandler>(x => x.LevelSet(data2));

        FUE.TryScheduleNewFUE();
    }
    
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!GameStarted)
        {
            return;
        }

        if (!StorageController.HasInstance || StorageController.Instance.Progress == null)
        {
            return;
        }

        if (pauseStatus)
        {
            StorageController.Instance.data.adjustData.lastSessionData = (int)Time.time;
            StorageController.Instance.SaveAll(true);
            Notifications.ScheduleAllLocalNotifications();
        }
        else
        {
            CheckInfinityLifeTime();
            Notifications.CancelAllLocalNotifications();
        }

        if (EventController != null)
        {
            EventController.OnPause(pauseStatus);
        }

        if (SpecialOffers != null)
        {
            SpecialOffers.OnPause(pauseStatus);
        }
    }

    public void OnApplicationQuit()
    {
        if (!GameStarted)
        {
            return;
        }

        StorageController.Instance.SaveAll(true);
        Notifications.ScheduleAllLocalNotifications();
    }

    public void CheckInfinityLifeTime()
    {
        int currentTime = DateTimeUtils.GetCurrentTime();
        int lastSessionTime = StorageController.Instance.GetLastSessionTime();
        var data = StorageController.Instance.Progress;
        if (data == null)
        {
            return;
        }

        if (currentTime < lastSessionTime)
        {
            data.InfinityLivesFinishTime = 0;
            data.InfinityLivesStartTime = 0;
            ResetAllUnlimitedBoosters();
        }
    }

    public bool IsProgressLoaded()
    {
        return StorageController.Instance.isReady;
    }

    public bool TryAddRewardFBCoins(int amount)
    {
        if (!StorageController.Instance.Progress.GiveFBGift)
        {
            StorageController.Instance.Progress.GiveFBGift = true;
            AddCoins(amount, invokeUpdate: true);
            AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct
            {
                productId = AnalyticsConstants.GS_PRODUCT_GOLD_ID,
                productName = "Coins",
                movement_source_type_id = AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_SOCIAL_PROFILE,
                product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD,
                amount = amount,
                movement_source_id = "Facebook",
                isReward = true,
                action = AnalyticsConstants.ProductMovementAction.Rewarded,
                triggerId = "first_login",
                triggerSourceId = "facebook",
                product_balance = GetCurrency(SoftCurrencyType.Coins)
            }));

            return true;
        }

        return false;
    }

    public void AddRewardCoins(int amount)
    {
        AddCoins(amount, invokeUpdate: true);
    }

    public void AddRewardCurrency(int amount, SoftCurrencyType type)
    {
        AddCurrency(amount, type, ignoreSave: false, invokeUpdate: true);
        var productIdAndName = AnalyticsConstants.GetProductByCurrency(type);
        AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct
        {
            productId = productIdAndName.Key,
            productName = productIdAndName.Value,
            movement_source_type_id = AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_LOCATION,
            product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD,
            amount = amount,
            movement_source_id = "Location",
            action = AnalyticsConstants.ProductMovementAction.Rewarded,
            triggerId = "unlock_area",
            triggerSourceId = "location",
            product_balance = GetCurrency(type)
        }));
    }

    public bool TrySpendCoins(int amount)
    {
        bool hasCurrency = StorageController.Instance.Progress.HasCurrency(SoftCurrencyType.Coins, amount);

        // This version has no per-location settings (no non-spendable location): coins are spent
        // when the balance covers them, and every spend counts towards the day's DevToDev total.
        if (hasCurrency)
        {
            AddCurrency(amount * -1, SoftCurrencyType.Coins, false);
            StorageController.Instance.Progress.SpendDevToDevCoins(amount);
            return true;
        }
        return false;
    }

    public int GetHearts()
    {
        return StorageController.Instance.Progress.Hearts;
    }

    public int GetStars()
    {
        return GetCurrency(SoftCurrencyType.Stars);
    }

    public bool HasCurrency(SoftCurrencyType type)
    {
        return StorageController.Instance.Progress.HasCurrency(type);
    }

    public bool IsSpecialCurrency(int currency)
    {
        return currency >= 1000;
    }

    public int GetCurrency(SoftCurrencyType type)
    {
        return StorageController.Instance.Progress.GetCurrency(type);
    }

    public int GetCoins()
    {
        return GetCurrency(SoftCurrencyType.Coins);
    }

    public int GetMatch3Level()
    {
        return StorageController.Instance.Progress.Match3Level;
    }

    public int GetMatch3Fails()
    {
        return StorageController.Instance.Progress.Fails;
    }

    public int GetMatch3Fails(string key, Match3Type type)
    {
        if (type == Match3Type.Default && string.IsNullOrEmpty(key))
        {
            return GetMatch3Fails();
        }

        var data = GetMatch3Data(key, type);
        return data == null ? -1 : data.fails;
    }

    public int GetMatch3Fails(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return GetMatch3Fails();
        }

        var data = GetMatch3Data(key);
        return data == null ? -1 : data.fails;
    }

    public void SetMatch3Fails(string key, int value)
    {
        if (string.IsNullOrEmpty(key))
        {
            StorageController.Instance.Progress.Fails = value;
            return;
        }

        var data = GetMatch3Data(key);
        if (data != null)
        {
            data.fails = value;
        }
    }

    public void SetMatch3Fails(string key, Match3Type type, int value)
    {
        if (type == Match3Type.Default && string.IsNullOrEmpty(key))
        {
            StorageController.Instance.Progress.Fails = value;
            return;
        }

        var data = GetMatch3Data(key, type);
        if (data != null)
        {
            data.fails = value;
        }
    }

    public int GetMatch3Level(string key, Match3Type type = Match3Type.Default)
    {
        if (type == Match3Type.Default && string.IsNullOrEmpty(key))
        {
            return GetMatch3Level();
        }

        var data = GetMatch3Data(key, type);
        return data == null ? -1 : data.level;
    }

    public bool IsAnyAreaUnlocked()
    {
        var result = StorageController.Instance.data.areaData.areas.FindAll(x => x.unlocked);
        return result != null && result.Count > 0;
    }

    public AdditionalMatch3Data GetMatch3Data(string key)
    {
        return StorageController.Instance.Progress.GetMatch3Data(key);
    }

    public AdditionalMatch3Data GetMatch3Data(string key, Match3Type type)
    {
        return StorageController.Instance.Progress.GetMatch3Data(key, type);
    }

    public void SetMatch3Level(int match3Level)
    {
        if (match3Level > 0 && match3Level < GameSettings.GetMaxMatch3Level(Match3Type.Default, string.Empty))
        {
            StorageController.Instance.Progress.Match3Level = match3Level;
        }
    }

    public bool TrySubstractHeart()
    {
        if (StorageController.Instance.Progress.HasEnoughHearts())
        {
            RemoveOneHeart();
            return true;
        }
        return false;
    }

    public void UpdateCurrencyChanged()
    {
        EventHelper.SafeCall(OnUpdateCurrencyChanged);
    }

    public bool HasCurrencyAmount(int count, SoftCurrencyType type)
    {
        return StorageController.Instance.Progress.HasCurrency(type, count);
    }

    public bool TrySubstractCurrency(int starsToSubstract, SoftCurrencyType type, bool ignoreSave = false)
    {
        if (starsToSubstract < 0)
        {
            throw new Exception("stars to substract must be greater or equal than zero");
        }

        if (HasCurrencyAmount(starsToSubstract, type))
        {
            // The public AddCurrency refuses negative amounts: the deduction goes through the
            // private overload.
            AddCurrency(starsToSubstract * -1, type, ignoreSave);
            return true;
        }
        return false;
    }

    public void AddCurrency(int currencyToAdd, SoftCurrencyType type)
    {
        if (currencyToAdd < 0)
        {
            throw new Exception("stars to add must be greater or equal than zero");
        }

        AddCurrency(currencyToAdd, type, ignoreSave: true, invokeUpdate: true);
    }

    public void SetZeroCurrency(SoftCurrencyType type)
    {
        TrySubstractCurrency(GetCurrency(type), type);
    }

    public void SetCurrency(int currencyToSet, SoftCurrencyType type)
    {
        if (currencyToSet < 0)
        {
            currencyToSet = 0;
        }

        var curStars = GetCurrency(type);
        if (currencyToSet >= curStars)
        {
            AddCurrency(currencyToSet - curStars, type);
        }
        else if (currencyToSet < curStars)
        {
            TrySubstractCurrency(curStars - currencyToSet, type);
        }
    }

    public bool TrySubstractStarsFromArea(int starsToSubstract, string key)
    {
        if (starsToSubstract < 0)
        {
            throw new Exception("stars to substract must be greater or equal than zero");
        }

        AnimalAreaData areaData;
        if (AnimalAreaController.TryGetData(key, out areaData))
            return areaData.TrySubstractCoins(starsToSubstract);

        throw new Exception("AnimalAreaData not found");
    }

    public int GetWinningStreakValue()
    {
        return StorageController.Instance.Progress.WinningStreak;
    }

    public int GetLosingStreakValue()
    {
        return StorageController.Instance.Progress.LosingStreak;
    }

    public bool IsHeartsLimitReached()
    {
        return StorageController.Instance.Progress.Hearts >= MaxHearts;
    }

    public int GetHeartRecoveryTimeLeft()
    {
        return StorageController.Instance.Progress.NextHeartRecoveryTime - DateTimeUtils.GetCurrentTime();
    }

    public int GetInfinityLivesTimeLeft()
    {
        int lives = StorageController.Instance.Progress.InfinityLivesFinishTime - DateTimeUtils.GetCurrentTime();

        return lives >= 0 ? lives : 0;
    }

    public void OnChapterSwitch()
    {
        Locations.LoadLocationAssets(QuestSystem.Instance.GetCurrentChapter().LocationIndex);
        StorageController.Instance.data.questData.currentChapter = QuestSystem.Instance.GetCurrentChapter().Id;
        StorageController.Instance.data.questData.currentDay = 1;
        EventHelper.SafeCall(OnChapterSwitchEvent);
    }

    public bool TryBuy3Boosters(BoosterType boosterType, bool fromMatch3 = false, int boosterCount = 3, string overrideSourceId = null)
    {
        int boosterPrice = BoostersSettings.GetBoosterPrice(boosterType);

        bool spent = TrySpendCoins(boosterPrice);

        if (spent)
        {
            AddBooster(boosterType, boosterCount);

            var productIdAndName = AnalyticsConstants.GetProductByBooster(boosterType);

            AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct
            {
                productId = AnalyticsConstants.GS_PRODUCT_GOLD_ID,
                productName = "Coins",
                movement_source_type_id = AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type),
                product_action_id = AnalyticsConstants.GS_PRODUCT_ACITON_SPEND,
                amount = boosterPrice,
                priceCoins = boosterPrice,
                movement_source_id = "Match3",
                action = AnalyticsConstants.ProductMovementAction.Spend,
                triggerId = productIdAndName.Value,
                triggerSourceId = overrideSourceId == null ? "boosters" : overrideSourceId,
                product_balance = GetCurrency(SoftCurrencyType.Coins)
            }));

            AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct
            {
                productId = productIdAndName.Key,
                productName = productIdAndName.Value,
                movement_source_type_id = AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type),
                product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_BUY,
                amount = boosterCount,
                priceCoins = boosterPrice,
                movement_source_id = "Match3",
                action = AnalyticsConstants.ProductMovementAction.Received,
                triggerId = "Coins",
                triggerSourceId = "Buy",
                product_balance = GetBoosterCount(boosterType)
            }));
        }
        return spent;
    }

    public void AddBooster(BoosterType type, int amount)
    {
        StorageController.Instance.Progress.AddBooster(type, amount);
    }

    public void UseBooster(BoosterType type, Slot targetSlot = null)
    {
        if (IsActiveUnlimitedBooster(type))
        {
            EventManager.Notify<IUnlimitedBoosterHandler>(x =>
                      x.UseUnlimitedBooster(type, GetUnlimBoosterSecondsLeft(type)));
        }
        else if (StorageController.Instance.Progress.GetBooster(type) > 0)
        {
            StorageController.Instance.Progress.AddBooster(type, -1);
            StorageController.Instance.SaveAll(true);
            EventManager.Notify<IBoosterHandler>(x => x.UseBooster(type, 1, targetSlot));

            var productIdAndName = AnalyticsConstants.GetProductByBooster(type);
            AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct
            {
                productId = productIdAndName.Key,
                productName = productIdAndName.Value,
                movement_source_type_id = AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type),
                product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_ACTIVATE,
                amount = 1,
                movement_source_id = "Match3",
                action = AnalyticsConstants.ProductMovementAction.Spend,
                triggerId = LevelLoadController.CurrentLevel.ToString(),
                triggerSourceId = LevelLoadController.Match3Type != Match3Type.Default ? LevelLoadController.Match3Type + "_" + LevelLoadController.LevelKey : Match3Type.Default.ToString(),
                product_balance = GetBoosterCount(type)
            }));
        }
    }

    public int GetBoosterCount(BoosterType type)
    {
        return StorageController.Instance.Progress.GetBooster(type);
    }

    public Dictionary<BoosterType, int> GetBoosters()
    {
        Dictionary<BoosterType, int> boosters = new Dictionary<BoosterType, int>();
        boosters.Add(BoosterType.TwoBombs, GetBoosterCount(BoosterType.TwoBombs));
        boosters.Add(BoosterType.Lightning, GetBoosterCount(BoosterType.Lightning));
        boosters.Add(BoosterType.DynamiteAndLightning, GetBoosterCount(BoosterType.DynamiteAndLightning));
        boosters.Add(BoosterType.Hammer, GetBoosterCount(BoosterType.Hammer));

        return boosters;
    }

    public void ClearSelectedBoosters()
    {
        _selectedBoosters.Clear();
    }

    public void SelectBooster(BoosterType type)
    {
        if (!_selectedBoosters.Contains(type))
        {
            _selectedBoosters.Add(type);
        }
    }

    public void DeselectBooster(BoosterType type)
    {
        _selectedBoosters.Remove(type);
    }

    public bool IsBoosterSelected(BoosterType type)
    {
        return _selectedBoosters.Contains(type) &&
               (GetBoosterCount(type) > 0 || IsActiveUnlimitedBooster(type));
    }

    public bool IsAnyBoosterSelected()
    {
        return _selectedBoosters.Count > 0;
    }

    public bool IsBoosterLocked(BoosterType type)
    {
        return GetMatch3Level() < BoostersSettings.GetBoosterMinMatch3Level(type);
    }

    public bool IsAnyBoosterExists()
    {
        return StorageController.Instance.Progress.HasAnyBooster();
    }

    public bool IsActiveUnlimitedBooster(BoosterType type)
    {
        return StorageController.Instance.Progress.IsActiveUnlimBooster(type);
    }

    public void ActivateUnlimBooster(BoosterType type, int duration)
    {
        StorageController.Instance.Progress.ActivateUnlimBooster(type, duration);
    }

    public int GetUnlimBoosterSecondsLeft(BoosterType type)
    {
        return StorageController.Instance.Progress.GetUnlimBoosterSecondsLeft(type);
    }

    public void ResetUnlimitedBooster(BoosterType type)
    {
        StorageController.Instance.Progress.ResetUnlimitedBooster(type);
    }

    public void ResetAllUnlimitedBoosters()
    {
        StorageController.Instance.Progress.ResetAllUnlimitedBoosters();
    }

    public void ClearAnimationObjList()
    {
        _animationObjects.Clear();
    }

    public void AddAnimationObject(AnimationObject animationObject)
    {
        if (_animationObjects.Contains(animationObject))
        {
            _animationObjects.Remove(animationObject);
            Debug.LogErrorFormat("This object already present in dictionary _animationObjects. ObjectName: {0}", animationObject.ObjectName);
        }

        _animationObjects.Add(animationObject);
    }

    private void RemoveAnimationObject(AnimationObject animationObject)
    {
        if (_animationObjects.Contains(animationObject))
        {
            _animationObjects.Remove(animationObject);
        }
    }

    public List<AnimationObject> GetAnimationObjectByName(string objName)
    {
        if (string.IsNullOrEmpty(objName))
        {
            return null;
        }

        var foundedItems = new List<AnimationObject>();
        foreach (var animObj in _animationObjects)
        {
            if (animObj.ObjectName == objName)
            {
                foundedItems.Add(animObj);
            }
        }

        return foundedItems;
    }

    public AnimationObject GetFirstAnimationObjectByName(string objName)
    {
        if (string.IsNullOrEmpty(objName))
        {
            return null;
        }

        foreach (var animObj in _animationObjects)
        {
            if (animObj.ObjectName == objName)
            {
                return animObj;
            }
        }

        return null;
    }

    private void AddCharacter(BaseCharacter character)
    {
        if (!_characters.ContainsKey(character.characterName))
        {
            _characters.Add(character.characterName, character);
        }
        else
        {
            _characters[character.characterName] = character;
        }
    }

    private void RemoveCharacter(BaseCharacter character)
    {
        if (_characters.ContainsKey(character.characterName))
        {
            _characters.Remove(character.characterName);

            if (StorageController.HasInstance)
            {
                StorageController.Instance.RemoveCharacterFromCache(character);
            }
        }
    }

    public void RemoveCharacterFromCache(BaseCharacter character)
    {
        RemoveCharacter(character);
    }

    public BaseCharacter GetCharacterByName(string charName, bool enable = true)
    {
        if (string.IsNullOrEmpty(charName))
        {
            return null;
        }

        if (_characters.ContainsKey(charName))
        {
            var character = _characters[charName];
            if (enable && !character.isActiveAndEnabled)
                character.gameObject.SetActive(true);

            return character;
        }

        return null;
    }

    public bool IsExistCharacter(BaseCharacter character)
    {
        return _characters.ContainsValue(character);
    }

    public Dictionary<string, BaseCharacter> GetAllCharacters()
    {
        return _characters;
    }

    protected CharacterAssetDataBase m_CharactersDataBase;

    public CharacterAssetDataBase CharactersDataBase
    {
        get
        {
            if (m_CharactersDataBase == null)
            {
                GetCharacterDataBase();
            }
            return m_CharactersDataBase;
        }
    }

    protected void GetCharacterDataBase()
    {
        m_CharactersDataBase = AssetBundlesLoader.Instance.GetResourceAsset<CharacterAssetDataBase>("characters", "Characters", "CharacterDataBase", "asset", true);
    }

    public GameObject GetCharacterGameObject(string characterPrefabName)
    {
        return CharactersDataBase.GetAsset(characterPrefabName);
    }

    public BaseCharacter InstantiateCharacter(string characterPrefabName, Vector3 position, Vector3 rotation)
    {
        GameObject characterPrefab = GetCharacterGameObject(characterPrefabName);
        GameObject characterGO = Instantiate(characterPrefab);

        characterGO.name = characterPrefabName;
        characterGO.transform.position = position;
        characterGO.transform.rotation = Quaternion.Euler(rotation);

        return characterGO.GetComponent<BaseCharacter>();
    }

    public void CreateCharacterInScene(string characterPrefabName, Vector3 position, Vector3 rotation, bool idleEnabled = true)
    {
        BaseCharacter character;
        if (_characters.ContainsKey(characterPrefabName) && _characters[characterPrefabName] != null)
        {
            character = _characters[characterPrefabName];
            if (character.MovementController != null)
            {
                character.MovementController.ForceStop();
            }

            character.SetPosition(position);

            character.SetRotation(rotation);
            if (character.CharacterAI != null)
            {
                if (idleEnabled)
                {
                    character.CharacterAI.StartIdle();
                }

                character.CharacterAI.Enable(idleEnabled);
                if (character.CharacterAI.MainCharacter)
                    _mainCharacter = character;
            }

            return;
        }

        GameObject characterPrefab = GetCharacterGameObject(characterPrefabName);
        if (characterPrefab == null)
        {
            Debug.LogErrorFormat("Not found character {0}", characterPrefabName);
            return;
        }

        GameObject characterGO = Instantiate(characterPrefab);

        characterGO.name = characterPrefabName;
        characterGO.transform.position = position;
        characterGO.transform.rotation = Quaternion.Euler(rotation);

        character = characterGO.GetComponent<BaseCharacter>();

        if (character)
        {
            if (character.CharacterAI)
            {
                character.CharacterAI.Enable(idleEnabled);
                if (idleEnabled)
                {
                    character.CharacterAI.StartIdle();
                }
                if (character.CharacterAI.MainCharacter)
                    _mainCharacter = character;
            }

            AddCharacter(character);
        }
    }

    public void CreateCharacterInScene(string characterPrefabName, Vector3 position, Vector3 rotation, out BaseCharacter character, bool idleEnabled = true)
    {
        character = null;
        CreateCharacterInScene(characterPrefabName, position, rotation, idleEnabled);

        character = GetCharacterByName(characterPrefabName);
    }

    public void CreateCharacterWithSkin(string characterPrefabName, string skinName, Vector3 position, Vector3 rotation, bool idleEnabled = true)
    {
        BaseCharacter character;
        CreateCharacterInScene(characterPrefabName, position, rotation, out character, idleEnabled);
        if (character != null)
        {
            character.SetSkin(skinName);
        }
    }

    public void CreateCharacterInstanceInScene(string characterPrefabName, string instanceName, Vector3 position, Vector3 rotation, bool idleEnabled = true)
    {
        BaseCharacter character;
        if (_characters.ContainsKey(instanceName) && _characters[instanceName] != null)
        {
            character = _characters[instanceName];
            if (character.MovementController != null)
            {
                character.MovementController.ResetMovement();
            }
            character.SetPosition(position);
            character.SetRotation(rotation);
            if (character.CharacterAI != null)
            {
                character.CharacterAI.Enable(idleEnabled);
                if (character.CharacterAI.MainCharacter)
                    _mainCharacter = character;
            }

            return;
        }

        GameObject characterPrefab = GetCharacterGameObject(characterPrefabName);
        if (characterPrefab == null)
        {
            Debug.LogErrorFormat("Not found character {0}", characterPrefabName);
            return;
        }

        GameObject characterGO = Instantiate(characterPrefab);

        characterGO.name = instanceName;
        characterGO.transform.position = position;
        characterGO.transform.rotation = Quaternion.Euler(rotation);

        character = characterGO.GetComponent<BaseCharacter>();
        character.CharacterAI.characterName = instanceName;
        character.characterName = instanceName;

        if (character)
        {
            if (character.CharacterAI)
            {
                character.CharacterAI.Enable(idleEnabled);
                if (character.CharacterAI.MainCharacter)
                    _mainCharacter = character;
            }

            AddCharacter(character);
        }
    }

    public void CreateCharacterInScene(string characterPrefabName, string instanceName, Vector3 position, Vector3 rotation, out BaseCharacter character, bool idleEnabled = true)
    {
        character = null;
        CreateCharacterInstanceInScene(characterPrefabName, instanceName, position, rotation, idleEnabled);
        character = GetCharacterByName(instanceName);
    }

    public void ApplyCharacterData(string characterName, string skin, Vector3 position, Vector3 rotation, bool idleEnabled = true)
    {
        if (CullingManager.Instance != null)
        {
            int indexOf = CharactersDataBase.cullingGroups.FindIndex(x => x.name == characterName && x.enable == true);
            if (indexOf >= 0)
            {
                var item = CharactersDataBase.cullingGroups[indexOf];
                if (!string.IsNullOrEmpty(item.groupName))
                {
                    string groupName = CharactersDataBase.cullingGroups[indexOf].groupName;
                    if (!string.IsNullOrEmpty(groupName))
                    {
                        CullingManager.Instance.Add(new CharacterItem(characterName, skin, position, rotation, idleEnabled, groupName), groupName);
                        return;
                    }
                }
            }
        }

        CreateCharacterWithSkin(characterName, skin, position, rotation, idleEnabled);
    }

    public void RemoveCharacterFromScene(string characterName)
    {
        BaseCharacter character = GetCharacterByName(characterName);
        if (character)
        {
            if (character.MovementController)
            {
                character.MovementController.ForceStop();
            }

            RemoveCharacter(character);
            Destroy(character.gameObject);
        }
    }

    /// <summary>
    /// Выключает Characters при входе в Match3Scene и Loading
    /// </summary>
    public void DisableCharacters()
    {
        foreach (var characterPair in GetAllCharacters())
        {
            BaseCharacter character = characterPair.Value;
            if (character.CharacterAI == null)
            {
                continue;
            }

            if (character.CharacterAI.IgnoreDisable)
            {
                continue;
            }

            character.MovementController.Stop();
            character.MovementController.SetIgnoreWaypoints(true);
            character.CharacterAI.Pause(true);
            character.AnimController.ResetAnimations();
        }
    }

    /// <summary>
    /// Включает Characters при входе на Main
    /// </summary>
    public void EnableCharacters()
    {
        foreach (var characterPair in GetAllCharacters())
        {
            BaseCharacter character = characterPair.Value;

            if (character.CharacterAI == null)
            {
                continue;
            }

            if (character.CharacterAI.IgnoreDisable)
            {
                continue;
            }

            character.CharacterAI.Pause(false);
            character.MovementController.SetIgnoreWaypoints(false);
        }
    }

    public void DisableCharactersGO()
    {
        foreach (var characterPair in GetAllCharacters())
        {
            if (characterPair.Value.CharacterAI == null)
            {
                continue;
            }

            characterPair.Value.CharacterAI.Pause(true);
            characterPair.Value.gameObject.SetActive(false);
            characterPair.Value.CharacterAI.Pause(false);
        }
    }

    public void EnableCharactersGO()
    {
        foreach (var characterPair in GetAllCharacters())
        {
            if (characterPair.Value != null)
            {
                characterPair.Value.gameObject.SetActive(true);
            }
        }
    }

    public bool IsWaitingForNextHeart(out int scheduledFillingTime)
    {
        if (!StorageController.Instance.Progress.WaitingForNextHeart)
        {
            scheduledFillingTime = 0;

            return false;
        }

        scheduledFillingTime = StorageController.Instance.Progress.NextHeartRecoveryTime;

        scheduledFillingTime += GameSettings.heartRecoveryTime *
                                (MaxHearts -
                                 StorageController.Instance.Progress.Hearts - 1);

        return true;
    }

    private void UpdateGame()
    {
        if (StorageController.Instance.Progress != null)
        {
            UpdateInfinityLives();
            UpdateHearts();
            UpdateTimedOffers();
            UpdatePrevTime();
        }
    }

    private void UpdatePrevTime()
    {
        var cur = DateTimeUtils.UnixTimeToDateTime(StorageController.Instance.Progress.devToDev.lastSaveTime);
        if (DateTimeUtils.UnixTimeToDateTime(DateTimeUtils.GetCurrentTime()).Date > cur.Date)
        {
            StorageController.Instance.Progress.ResetDevToDevStats();
        }

        StorageController.Instance.Progress.devToDev.lastSaveTime = DateTimeUtils.GetCurrentTime();
    }

    private void UpdateTimedOffers()
    {
        if (SpecialOffers != null)
        {
            SpecialOffers.UpdateTimedOffers();
        }
    }

    private void UpdateInfinityLives()
    {
        int currentTime = DateTimeUtils.GetCurrentTime();


        if (currentTime > StorageController.Instance.Progress.InfinityLivesFinishTime)
        {
            IsInfiniteLives = false;
        }
        else
        {
            IsInfiniteLives = true;
        }
    }

    private void UpdateHearts()
    {
        if (StorageController.Instance.Progress.WaitingForNextHeart)
        {
            ClampHeartTime();
            if (StorageController.Instance.Progress.NextHeartRecoveryTime < DateTimeUtils.GetCurrentTime())
            {
                AddHearts(1);
                AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct
                {
                    productId = AnalyticsConstants.GS_PRODUCT_LIVES_ID,
                    productName = "Lives",
                    movement_source_type_id = AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_TIMER,
                    product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVE,
                    amount = 1,
                    movement_source_id = "Location",
                    action = AnalyticsConstants.ProductMovementAction.Received,
                    product_balance = GetHearts()
                }));
                if (!IsHeartsLimitReached())
                {
                    StorageController.Instance.Progress.NextHeartRecoveryTime += GameSettings.heartRecoveryTime;
                    UpdateHearts();
                }
            }

            if (IsHeartsLimitReached())
            {
                StorageController.Instance.Progress.WaitingForNextHeart = false;
            }
        }
        else if (!IsHeartsLimitReached())
        {
            StorageController.Instance.Progress.WaitingForNextHeart = true;
            StorageController.Instance.Progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() + GameSettings.heartRecoveryTime;
        }
    }

    protected void ClampHeartTime()
    {
        if (StorageController.Instance.Progress.NextHeartRecoveryTime > DateTimeUtils.GetCurrentTime() + Constants.SecondsInHalfDay)
        {
            StorageController.Instance.Progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() + Constants.SecondsInHalfDay;
        }
    }

    public void RemoveOneHeart()
    {
        if (StorageController.Instance.Progress.Hearts > 0)
        {
            var data = new ValueChangedArgs<int>
            {
                Old = StorageController.Instance.Progress.Hearts
            };

            StorageController.Instance.Progress.Hearts--;

            data.New = StorageController.Instance.Progress.Hearts;

            InvokeHeartsChanged(data);

            if (OnLoseLife != null)
            {
                OnLoseLife();
            }
        }
    }

    public void RefillHearts()
    {
        int curHeart = StorageController.Instance.Progress.Hearts;
        if (curHeart < MaxHearts)
        {
            int needToRefill = MaxHearts - curHeart;
            AddHearts(needToRefill);
        }
    }

    public void UseInfinityLives(int seconds)
    {
        if (!IsInfiniteLives)
        {
            RefillHearts();
            StorageController.Instance.Progress.InfinityLivesStartTime = DateTimeUtils.GetCurrentTime();
            StorageController.Instance.Progress.InfinityLivesFinishTime = DateTimeUtils.GetCurrentTime() + seconds;
            IsInfiniteLives = true;
        }
        else
        {
            EventHelper.SafeCall(OnIsInfiniteLivesChange, isInfiniteLives);
            StorageController.Instance.Progress.InfinityLivesFinishTime += seconds;
        }

    }

    public void AddHearts(int addValue)
    {
        int maxHearts = MaxHearts;

        if (StorageController.Instance.Progress.Hearts + addValue > MaxHearts)
        {
            addValue = maxHearts - StorageController.Instance.Progress.Hearts;
        }

        if (addValue < 1)
        {
            return;
        }

        var data = new ValueChangedArgs<int>
        {
            Old = StorageController.Instance.Progress.Hearts
        };

        StorageController.Instance.Progress.Hearts += addValue;

        data.New = StorageController.Instance.Progress.Hearts;

        InvokeHeartsChanged(data);
    }

    public void AddCoins(int addValue, bool ignoreSave = false, bool invokeUpdate = true)
    {
        if (addValue < 0)
            StorageController.Instance.Progress.SpendDevToDevCoins(addValue * -1);
        AddCurrency(addValue, SoftCurrencyType.Coins, ignoreSave, invokeUpdate);
    }

    private void AddStars(int addValue, bool ignoreSave = false)
    {
        AddCurrency(addValue, SoftCurrencyType.Stars, ignoreSave);
    }

    private void AddCurrency(int addValue, SoftCurrencyType type, bool ignoreSave, bool invokeUpdate = true)
    {
        var data = new ValueChangedArgs<int>
        {
            Old = StorageController.Instance.Progress.GetCurrency(type)
        };

        StorageController.Instance.Progress.AddCurrency(addValue, type);
        if (!ignoreSave)
        {
            StorageController.Instance.SaveAll(false);
        }

        data.New = StorageController.Instance.Progress.GetCurrency(type);

        if (invokeUpdate)
        {
            InvokeCurrencyChanged(type, data);
        }
    }

    private void AddMatch3Level()
    {
        var data = new ValueChangedArgs<int>
        {
            Old = StorageController.Instance.Progress.Match3Level
        };

        StorageController.Instance.Progress.Match3Level++;

        StorageController.Instance.Progress.Fails = 0;

        StorageController.Instance.SaveAll(false);

        data.New = StorageController.Instance.Progress.Match3Level;

        InvokeMathc3LevelChanged(data);
    }

    private void AddBoostersReward()
    {
        BoosterType boosterType;
        if (BoostersSettings.IsNewBoosterUnlocked(GetMatch3Level(), out boosterType))
        {
            if (LevelLoadController.Match3Type != Match3Type.Default)
                return;
            AddBooster(boosterType, 3);

            FUE.ScheduleFUE(FUE.GetUnlockBoosterFUEKey(boosterType));

            var productIdAndName = AnalyticsConstants.GetProductByBooster(boosterType);
            AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct
            {
                productId = productIdAndName.Key,
                productName = productIdAndName.Value,
                movement_source_type_id = AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type),
                product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD,
                amount = 3,
                movement_source_id = "Match3",
                action = AnalyticsConstants.ProductMovementAction.Rewarded,
                triggerId = LevelLoadController.CurrentLevel.ToString(),
                triggerSourceId = LevelLoadController.Match3Type != Match3Type.Default ? LevelLoadController.Match3Type + "_" + LevelLoadController.LevelKey : Match3Type.Default.ToString(),
                product_balance = GetBoosterCount(boosterType)
            }));
        }
    }

    private void CheckForReturnBonus()
    {
        bool isTime;
        if (GameController.Instance.GameSettings.IsTest)
        {
            isTime = true;
        }
        else
        {
            isTime = ReliableTimeUtility.CheckRelevantTime(GameSettings.serverRelevantTimeForRewardDays);
        }

        if (!isTime)
        {
            return;
        }

        int lastTime = StorageController.Instance.Progress.MST;
        if (lastTime == 0)
        {
            lastTime = StorageController.Instance.GetLastSessionTime();
            StorageController.Instance.Progress.MST = lastTime;
        }

        int currentTime = DateTimeUtils.GetCurrentTime();
        int deltaTime = currentTime - lastTime;


        double absenceTotalDays;
        TimeSpan span = new TimeSpan(0, 0, deltaTime);
        absenceTotalDays = span.TotalDays;

        bool isReward = false;

        foreach (int rewardDay in GameSettings.rewardDays)
        {
            if (absenceTotalDays > rewardDay)
            {
                AddReturnBonus(rewardDay, absenceTotalDays);
                isReward = true;
                break;
            }
        }

        if (isReward == false)
        {
            StorageController.Instance.Progress.MST = DateTimeUtils.GetCurrentTime();
        }

        AbsenceTimeInSeconds = 0;
    }

    private void AddReturnBonus(int rewardDay, double absenceTotalDays)
    {
        var missingWindow = UIMainController.Instance.GetWindow<UIMissingForNDaysPopup>("MissingForNDaysPopup");
        missingWindow.Init(rewardDay);
        missingWindow.absenceTotalDays = absenceTotalDays;
        missingWindow.OpenWindowInQueue();
    }

    private void InvokeProgressLoaded(GameEventArgs args)
    {
        if (ProgressLoaded != null)
        {
            ProgressLoaded(args);
        }
    }

    private void InvokeHeartsChanged(ValueChangedArgs<int> args)
    {
        if (HeartsChanged != null)
        {
            HeartsChanged.Invoke(args);
        }
    }

    private void InvokeCoinsChanged(ValueChangedArgs<int> args)
    {
        if (CoinsChanged != null)
        {
            CoinsChanged.Invoke(args);
        }
    }

    private void InvokeStarsChanged(ValueChangedArgs<int> args)
    {
        if (StarsChanged != null)
        {
            StarsChanged.Invoke(args);
        }
    }

    public void InvokeCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> args)
    {
        if (OnCurrencyChanged != null)
        {
            OnCurrencyChanged(type, args);
        }
    }

    private void InvokeMathc3LevelChanged(ValueChangedArgs<int> args)
    {
        if (Mathc3LevelChanged != null)
        {
            Mathc3LevelChanged(args);
        }
    }

    public ProgressData GetProgress()
    {
        return StorageController.Instance.Progress;
    }

    public void InitBadFordFilter()
    {
        if (!Censored.BadWordController.HasInstance)
        {
            Censored.BadWordController.CreateInstance(true);
        }
    }
}
