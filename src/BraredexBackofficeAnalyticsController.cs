/*
 * Turns game, level, quest, store and purchase notifications into backend analytics events. Each
 * event is a typed parameter object that gets a shared header, is filled with the player's
 * currency and booster balances, and is queued on a Backoffice.Analytics instance. Unity lifecycle
 * hooks drive the queue: Awake captures the previous session's disconnect time and registers with
 * AnalyticsController, and OnStart configures the client from the settings asset. OnUpdate
 * periodically saves events and sends them while the server is online, and pause or quit persist a
 * fresh disconnect time. A Match3Internal instance holds per-level internal ids and the last
 * loaded level, so start, finish, abort, purchase and product-movement events for the same level
 * share one key. OnStart has to run before any event method, because they all use the analytics
 * object it creates.
 */
using UnityEngine;
using System.Text;
using System.Linq;
using System;
using Assets.Scripts.Core;

/// <summary>
/// Registered with AnalyticsController in Awake, which then calls the interface methods below;
/// several of those methods have empty bodies and queue nothing.
/// </summary>
public class BraredexBackofficeAnalyticsController : MonoBehaviour,
    IBaseAnalyticsHandler,
    IEnterHandler,
    IProductHandler,
    IQuestHandler,
    ITournamentsHandler,
    IIAPHandler,
    ILevelHandler,
    IAnalyticsHandler
{
    /// <summary>
    /// PlayerPrefs key under which the last pause or quit time is kept, in milliseconds, written as
    /// a decimal string.
    /// </summary>
    const string DISCONNECT_TS_KEY = "Braredex.Disconnect.ts";
    /// <summary>
    /// Seconds accumulated since the last periodic save; it goes back to zero each time it reaches
    /// settings.UpdateTime.
    /// </summary>
    float m_Time;

    AnalyticsSettings.BraredexBackofficeSettings settings;
    /// <summary>
    /// Created in OnStart and null until then, which is why OnUpdate checks it before anything
    /// else.
    /// </summary>
    Backoffice.Analytics analytics;
    /// <summary>
    /// Holds internal level ids and the last loaded level; the progress, transaction and
    /// product-movement events all read from this one instance.
    /// </summary>
    Match3Internal match3Internal;
    TaskDataBase taskDatabase;

    /// <summary>
    /// Fetched from the asset bundle loader on first use and cached afterwards; it is only used to
    /// turn task ids into task names.
    /// </summary>
    TaskDataBase TaskDatabase {
        get {
            if (taskDatabase == null) {
                taskDatabase = MonoSingleton<AssetBundlesLoader>.Instance.GetTaskSettings();
            }

            return taskDatabase;
        }

    }

    /// <summary>
    /// Passes straight through to the analytics client, so reading or writing it before OnStart
    /// hits a null reference.
    /// </summary>
    public bool LogEnable {
        get { return analytics.LogEnabled; }
        set { analytics.LogEnabled = value; }
    }

    /// <summary>
    /// Returns 0 when nothing is stored, which Disconnect treats as having no previous session to
    /// report. The setter saves PlayerPrefs at once, so the value is on disk even if the app is
    /// killed right after pausing.
    /// </summary>
    long DisconnectTS {
        get {
            if (PlayerPrefs.HasKey(DISCONNECT_TS_KEY)) {
                string ts = PlayerPrefs.GetString(DISCONNECT_TS_KEY);
                return long.Parse(ts);
            }
            return 0L;
        }
        set {
            PlayerPrefs.SetString(DISCONNECT_TS_KEY, value.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Snapshot of DisconnectTS taken in Awake; later writes by OnPause or OnQuit change only the
    /// stored value, not this one.
    /// </summary>
    long InitialDisconnectTS {
        get; set;
    }

    void Awake() {
        // Read before any pause or quit handler can overwrite the stored time, so Disconnect can
        // still report when the previous session ended.
        InitialDisconnectTS = DisconnectTS;
        MonoSingleton<AnalyticsController>.Instance.AddHandler(this);
    }

    public void OnStart() {
        settings = ResourceManager.GetAnalyticsSettings().braredexSettings;
        analytics = new Backoffice.Analytics();

        // Encryption, endpoint, token and logging all come from the analytics settings asset
        // loaded just above.
        analytics.IsEncrypt = settings.EncryptData;
        analytics.Url = settings.url;
        analytics.AuthorizationToken = settings.AuthorizationToken;
        analytics.LogEnabled = settings.LogEnable;

        // A new instance on each start, so internal level ids from an earlier OnStart are not
        // carried over.
        match3Internal = new Match3Internal();

        MonoSingleton<SceneLoader>.Instance.OnSceneChanged += OnSceneChanged;

        // Copies the new-user flag only when the login response carries data; Registration checks
        // this flag before it queues anything.
        GameServer.Instance.OnLogin += x => {
            if (x.data != null) {
                IsNewUser = x.data.isNewUser;
            }
        };

        // Each user-info callback becomes a UserProfile event with the social id and social type
        // it supplies.
        FacebookActions.OnUserInfoReady += user => {
            UserProfile(user.Id, user.SocialTypeId);
        };
        // Sends whatever events were left stored from before, provided the server is online right
        // now.
        ReadAndSendEvents();

        // Overrides the logging flag just taken from settings; GetInt returns 0 for a missing key,
        // so logging stays off unless the pref was set to 1.
        LogEnable = PlayerPrefs.GetInt("BraredexLogs") == 1 ? true : false;
    }

    /// <summary>
    /// Only the transition into pause records a time and saves; resuming does nothing here.
    /// </summary>
    public void OnPause(bool pause) {
        if (pause == true) {
            DisconnectTS = DateTimeUtils.GetCurrentTimeInMs();
            // Saves with a null callback, so this path stores events without sending them.
            analytics.SaveEvents(null);
        }
    }

    public void OnUpdate() {
        if (analytics == null) return;

        // Runs the callbacks the client has queued after saving; each one is removed from the list
        // before it runs and is wrapped in EventHelper.SafeCall.
        var actions = analytics.GetSaveActions();
        for (int i = 0; i < actions.Count; ++i) {
            if (i < actions.Count) {
                var action = actions[i];
                actions.RemoveAt(i);
                EventHelper.SafeCall(action);
            }
        }
        // Example: with UpdateTime 30 and frames of about 0.016 s, roughly 1875 frames pass
        // between saves; each periodic save passes ReadAndSendEvents as its callback.
        m_Time += Time.deltaTime;
        if (m_Time >= settings.UpdateTime) {
            analytics.SaveEvents(ReadAndSendEvents);
            m_Time = 0f;
        }
    }

    /// <summary>
    /// Same as pausing: stamp the disconnect time for the next session's Disconnect event, then
    /// save without sending.
    /// </summary>
    public void OnQuit() {
        DisconnectTS = DateTimeUtils.GetCurrentTimeInMs();
        analytics.SaveEvents(null);
    }

    /// <summary>
    /// Every scene change forces a save, and a send if the server is online, apart from the
    /// periodic timer, which is not reset here.
    /// </summary>
    public void OnSceneChanged(string scene0, string scene1) {
        analytics.SaveEvents(ReadAndSendEvents);
    }

    /// <summary>
    /// When offline, nothing is read or sent, and events stay in storage until a later call finds
    /// the server online.
    /// </summary>
    void ReadAndSendEvents() {
        if (GameServer.Instance.IsOnline()) {
            analytics.ReadEvents();
            analytics.SendEvents(null);
        }
    }

    /// <summary>
    /// Common header for every event. event_ts and client_ts come from two separate clock reads,
    /// and Disconnect overwrites both afterwards. is_offline_action is the reverse of the server's
    /// online state at the moment the event is built, not when it is sent.
    /// </summary>
    private void SetBaseData(Backoffice.SessionEventParams.EventParams eventParams) {
        eventParams.player_id = GameServer.Instance.GetActualId;
        eventParams.event_ts = DateTimeUtils.GetCurrentTimeInMs();
        eventParams.client_ts = DateTimeUtils.GetCurrentTimeInMs();
        eventParams.network_id = AnalyticsConstants.GetNetworkID;
        eventParams.is_offline_action = !GameServer.Instance.IsOnline();
        eventParams.log_source_id = ResourceManager.GetGeneralSettings().GetBuildNumber().ToString();
        eventParams.game_version = Application.version;
    }

    /// <summary>
    /// Fills resource slots 1 to 4: coins under id "1", stars under "4", hearts under "2", and in
    /// slot 4 the first stored event currency that is not Stars. Example: if that currency's enum
    /// value is 6 and the progress data holds 40 of it, slot 4 becomes ("6", 40). With no such
    /// event, or no matching balance, it becomes ("-1", -1).
    /// </summary>
    private void SetResourceData(Backoffice.SessionData.AdditionalParamsSessionData resourceData) {
        resourceData[1].Set(1.ToString(), MonoSingleton<GameController>.Instance.GetCoins());

        resourceData[2].Set(4.ToString(), MonoSingleton<GameController>.Instance.GetStars());

        resourceData[3].Set(2.ToString(), MonoSingleton<GameController>.Instance.GetHearts());

        var segData = MonoSingleton<StorageController>.Instance.data;
        var eventData = segData.eventData.Find(x => x.currencyType != SoftCurrencyType.Stars);
        if (eventData != null) {
            var cType = eventData.currencyType;
            var cData = segData.progressData.GetAllCurrency().Find(x => x.type == cType);
            if (cData != null) resourceData[4].Set(((int)cType).ToString(), cData.value);
            else resourceData[4].Set("-1", -1);
        } else {
            resourceData[4].Set("-1", -1);
        }
    }

    #region IBaseAnalyticsHandler

    /// <summary>
    /// Queues nothing unless the login callback set IsNewUser; the registration date is the moment
    /// this method runs.
    /// </summary>
    public void Registration() {
		if (IsNewUser) {
			var eventParams = new Backoffice.SessionEventParams.RegistrationEventParams();
			SetBaseData(eventParams);
			eventParams.registration_date = DateTimeUtils.GetCurrentTimeInMs();
            eventParams.main_level = MainLevel;
			analytics.AddEvent(eventParams);
		}
    }

    /// <summary>
    /// A zero snapshot means no disconnect time was ever stored, so a first launch reports no
    /// disconnect.
    /// </summary>
    public void Disconnect() {
        if (InitialDisconnectTS > 0) {
            var eventParams = new Backoffice.SessionEventParams.DisconnectEventParams();
            SetBaseData(eventParams);

            // событие отправляется в следующей сессии используем время из предыдущей
            eventParams.client_ts = InitialDisconnectTS;
            eventParams.event_ts = InitialDisconnectTS;
            // The balances are the ones read now, in the new session, not those at the moment of
            // the earlier disconnect.
            SetResourceData(eventParams.resourceData);

            eventParams.linked_player_id = GameServer.Instance.GetActualId;
            eventParams.main_level = MainLevel;
            // Queued through the previous-session path rather than AddEvent, to match the
            // timestamps taken from that session.
            analytics.AddEventPreviusSession(eventParams);
        }
    }

    public void Connect() {
        var eventParams = new Backoffice.SessionEventParams.ConnectEventParams();
        SetBaseData(eventParams);
        // The connect type is always reported as 1.
        eventParams.mobile_connect_type_id = 1;
        eventParams.main_level = MainLevel;
        analytics.AddEvent(eventParams);
    }

	public void Login() {
		var eventParams = new Backoffice.SessionEventParams.LoginEventParams();
		SetBaseData(eventParams);

		eventParams.device_id = SystemInfo.deviceUniqueIdentifier;
        eventParams.device_description = AppUtils.GetDeviceModel();

		eventParams.device_advertising_id = AppUtils.GetAdvertisingId();
		eventParams.resolution = AppUtils.GetScreenResolutionString();
		// The device's local offset in hours. Examples: +3 gives "UTC+3", +5.5 gives "UTC+5.5",
		// and -5 gives "UTC-5" with the sign coming from the number itself. 0 gives "UTC0",
		// because only positive values get a plus.
		double timeZone = TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).TotalHours;
		eventParams.timezone = "UTC" + (timeZone > 0 ? "+" : string.Empty) + timeZone;

		eventParams.os_version = AppUtils.GetMobileOSVersion();
        eventParams.linked_player_id = GameServer.Instance.GetActualId;
        eventParams.main_level = MainLevel;
        eventParams.secondary_level = SecondaryLevel;

        // The test flag from game settings is sent as 1 or 0.
        eventParams.is_test_player = MonoSingleton<GameController>.Instance.GameSettings.IsTest ? 1 : 0;

        eventParams.attributeData[1].Set("bundle_ver", ResourceManager.GetGeneralSettings().MajorBundleVersionInt);

        SetResourceData(eventParams.resourceData);

        analytics.AddEvent(eventParams);
	}

    /// <summary>
    /// Получение профиля игрока из регистрации в социальной сети
    /// </summary>
    /// <param name="id"></param>
    /// <param name="social_type_id"></param>
	public void UserProfile(string id, int social_type_id = 1) {
		var eventParams = new Backoffice.SessionEventParams.UserProfileEventParams();
		SetBaseData(eventParams);
        eventParams.user_game_id = MonoSingleton<GameController>.Instance.GetUserInput("name");
		eventParams.social_id = id;
		eventParams.social_type_id = social_type_id;

		// Slots 1 to 6 are first named after the three tournament periods, such as "day_scores"
		// and "month_position", with zero values, so they are present even when there is no
		// tournament. Slot 6 takes a string in both branches.
		eventParams.attributeData[1].Set(string.Format("{0}_scores", TournamentEventItem.TournamentType.day), 0);
		eventParams.attributeData[2].Set(string.Format("{0}_scores", TournamentEventItem.TournamentType.week), 0);
		eventParams.attributeData[3].Set(string.Format("{0}_scores", TournamentEventItem.TournamentType.month), 0);

		eventParams.attributeData[4].Set(string.Format("{0}_position", TournamentEventItem.TournamentType.day), 0);
		eventParams.attributeData[5].Set(string.Format("{0}_position", TournamentEventItem.TournamentType.week), 0);
		eventParams.attributeData[6].Set(string.Format("{0}_position", TournamentEventItem.TournamentType.month), "0");


		InGameEvents.EventItem eventItem;
		InGameEvents.EventController eventController = MonoSingleton<GameController>.Instance.EventController;
		// When a "Tournaments" event exists, the one-argument Set calls replace only the values
		// and keep the names written above; slots 7 to 9 are named by each period's Id with value
		// 0.
		if (eventController != null && eventController.TryGetByKey("Tournaments", out eventItem)) {
			TournamentEventItem tournament = (TournamentEventItem)eventItem;

			if (tournament) {
				var dayPart = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.day);
				var weekPart = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.week);
				var monthPart = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.month);

				eventParams.attributeData[1].Set(dayPart.Scores);
				eventParams.attributeData[2].Set(weekPart.Scores);
				eventParams.attributeData[3].Set(monthPart.Scores);

				eventParams.attributeData[4].Set(dayPart.Position);
				eventParams.attributeData[5].Set(weekPart.Position);
				eventParams.attributeData[6].Set(monthPart.Position.ToString());

				eventParams.attributeData[7].Set(dayPart.Id, 0);
				eventParams.attributeData[8].Set(weekPart.Id, 0);
				eventParams.attributeData[9].Set(monthPart.Id, 0);
			}
		}

		analytics.AddEvent(eventParams);
	}

	/// <summary>
	/// Устанавливается при смене уровня
	/// </summary>
	/// <param name="data"></param>
    public void LevelSet(DTOLevel data) {
        {
            // The set-level event carries only the header, resource balances, the level id and a
            // type id mapped from data.type.
            var eventParams = new Backoffice.SessionEventParams.SetLevelEventParams();
            SetBaseData(eventParams);
            SetResourceData(eventParams.resourceData);
            eventParams.level_id = data.levelId;
            eventParams.level_type_id = AnalyticsConstants.GetLevelTypeId(data.type);
            analytics.AddEvent(eventParams);
        }
        // Every level set also queues a progress start of the "get" type for the same level.
        ProgressStart(AnalyticsConstants.GS_PROGRESS_TYPE_GET, data);
    }
    #endregion //IBaseAnalyticsHandler

    #region ITransactionAnalyticsHandler

    public void SendTransaction(IAPProduct iapProduct) {
        // The previous product is looked up only for offer products that name a PreviousKey;
        // otherwise it stays null and the purchase is reported without offer fields.
        IAPProduct prevIAPProduct = (iapProduct.IsOfferProduct && !string.IsNullOrEmpty(iapProduct.PreviousKey)) ? MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(iapProduct.PreviousKey) : null;
        int backCoins = iapProduct.GetTotalCoinsValue();
        bool isOfferView = (iapProduct.IsOfferProduct && prevIAPProduct != null);

        var eventParams = new Backoffice.SessionEventParams.SendTransactionEventParams();
        SetBaseData(eventParams);
        eventParams.deposit_amount = iapProduct.GetPrice();
        eventParams.deposit_currency = iapProduct.GetCurrency();
        // Generates an internal id for this product key; ResultTransaction and DepositTrigger
        // later read an id for the same key through GetInternalId.
        eventParams.internal_transaction_id = MonoSingleton<IapController>.Instance.Internal.GenerateInternalId(iapProduct.Key);
        eventParams.offer_id = iapProduct.Key;
        eventParams.receive_amount_1 = backCoins;

        //Если это оффер и указан он же как последний купленный, то выставляем оффер ID
        if (isOfferView) {
            // The bonus is the coin difference from the product this offer follows. Example: 1200
            // coins now against 1000 before gives bonus_amount_1 of 200.
            eventParams.bonus_amount_1 = backCoins - prevIAPProduct.GetTotalCoinsValue();
            //Актуальная сегментация
            ISpecialOfferProduct spOffer = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOffersProducts().FirstOrDefault(x => x.GetProductKey() == prevIAPProduct.Key);
            if (spOffer != null && spOffer is AdvancedStoreSpecialOffer) {
                AdvancedStoreSpecialOffer aspOffer = spOffer as AdvancedStoreSpecialOffer;
                eventParams.offer_segment_id = aspOffer.currentSegmentOfferID;
            }
            eventParams.original_offer_amount = prevIAPProduct.GetPrice();
        }
        eventParams.attributeData[8].Set("price_usd", iapProduct.PriceUSD);
        // Slot 10 carries the current A/B group name as its name and the variant as its value.
        eventParams.attributeData[10].Set(MonoSingleton<Match3AnalyiticsController>.Instance.abGroupName, MonoSingleton<Match3AnalyiticsController>.Instance.abGroupVariant);
        SetResourceData(eventParams.resourceData);
        eventParams.payment_method_id = MonoSingleton<IapController>.Instance.PaymentSystem.GetPaymentMethodId();
        eventParams.main_level = MainLevel;
        analytics.AddEvent(eventParams);
    }

    /// <summary>
    /// With test set, nothing is queued. Otherwise two events are queued: a transaction result
    /// whose status is the result cast to int, then a purchase event.
    /// </summary>
    public void ResultTransaction(DTOBuyIap data, TXN_RESULT result, string purchaseName, string paymentId, bool test = false) {
		if (!test) {
			IAPProduct prevIAPProduct = (data.iapProduct.IsOfferProduct && !string.IsNullOrEmpty(data.iapProduct.PreviousKey)) ? MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(data.iapProduct.PreviousKey) : null;
			bool isOfferView = (data.iapProduct.IsOfferProduct && prevIAPProduct != null);
			int backCoins = data.iapProduct.GetTotalCoinsValue();

			var eventParams = new Backoffice.SessionEventParams.TransactionResultEventParams();
			SetBaseData(eventParams);
			eventParams.internal_transaction_id = MonoSingleton<IapController>.Instance.Internal.GetInternalId(data.iapProduct.Key);
			eventParams.external_transaction_id = paymentId;
			eventParams.transaction_status_id = (int)result;
            eventParams.main_level = MainLevel;

			eventParams.deposit_amount = data.iapProduct.GetPrice();
			eventParams.deposit_currency = data.iapProduct.GetCurrency();
			eventParams.offer_id = data.iapProduct.Key;
			eventParams.receive_amount_1 = backCoins;

			// The same offer handling as in SendTransaction, except that original_offer_amount is
			// not reported here.
			if (isOfferView) {
				eventParams.bonus_amount_1 = backCoins - prevIAPProduct.GetTotalCoinsValue();
				//Актуальная сегментация
				ISpecialOfferProduct spOffer = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOffersProducts().FirstOrDefault(x => x.GetProductKey() == prevIAPProduct.Key);
				if (spOffer != null && spOffer is AdvancedStoreSpecialOffer) {
					AdvancedStoreSpecialOffer aspOffer = spOffer as AdvancedStoreSpecialOffer;
					eventParams.offer_segment_id = aspOffer.currentSegmentOfferID;
				}
			}

            // The level the match-3 engine has loaded supplies the internal id for slot 9; a null
            // level key is treated as empty, and slot 9 stays unset when there is no id.
            var type = Match3Engine.LevelLoadController.Match3Type;
            var key = Match3Engine.LevelLoadController.LevelKey ?? string.Empty;
            var lvl = MonoSingleton<GameController>.Instance.GetMatch3Level(Match3Engine.LevelLoadController.LevelKey, Match3Engine.LevelLoadController.Match3Type);

            var internalId = match3Internal.GetInternalId(type, key, lvl);
            if (!string.IsNullOrEmpty(internalId))
            {
                eventParams.attributeData[9].Set(internalId, 0);
            }

            // The A/B slot is filled only when the analytics controller singleton exists.
            if (MonoSingleton<Match3AnalyiticsController>.HasInstance)
            {
                eventParams.attributeData[10].Set(MonoSingleton<Match3AnalyiticsController>.Instance.abGroupName, MonoSingleton<Match3AnalyiticsController>.Instance.abGroupVariant);
            }
            eventParams.attributeData[8].Set("price_usd", data.iapProduct.PriceUSD);
            
			SetResourceData(eventParams.resourceData);

			analytics.AddEvent(eventParams);

			// The purchase event takes its amount and transaction id from the purchase data
			// itself, not from the product or the IAP controller.
			var purcEventParams = new Backoffice.SessionEventParams.PurchaseEventParams();
			SetBaseData(purcEventParams);
			purcEventParams.deposit_amount = data.price;
			purcEventParams.offer_id = data.iapProduct.Key;

			purcEventParams.internal_transaction_id = data.transactionId;

			analytics.AddEvent(purcEventParams);
		}
	}
    #endregion //ITransactionAnalyticsHandler

    #region ILevelHandler
    /// <summary>
    /// Asks match3Internal to clear the id for this type, key and level; LevelAbort and a failed
    /// LevelComplete call this only after their finish events have taken the id.
    /// </summary>
    public void ClearLevelInstance(Match3Engine.Match3Type type, string key, int level) {
        match3Internal.ClearId(type, key, level);
    }

    /// <summary>
    /// Remembered so that LevelAbort, which receives no arguments, knows which level was left.
    /// </summary>
    public void SetLastLevel(Match3Engine.Match3Type type, string key, int level) {
        match3Internal.LastLevel = new LevelCondition {
            match3Type = type,
            match3TypeKey = key,
            match3Level = level
        };
    }

    public LevelCondition GetLastLevel() {
        return match3Internal.LastLevel;
    }

    public int SecondaryLevel {
        get {
            return 0;
        }
    }

    public int MainLevel {
        get {
			return MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty, Match3Engine.Match3Type.Default);
        }
    }
    #endregion

    #region IEnterHandler
    public bool AccountCreated {
        get; set;
    }

    /// <summary>
    /// Set by the login callback wired in OnStart.
    /// </summary>
    public bool IsNewUser {
        get; set;
    }

    /// <summary>
    /// Builds one progress start for a match-3 level; progressType tells open, get and start apart.
    /// The keyid and slot 9 both use the level's internal id, so finish events for the same level
    /// carry the same key.
    /// </summary>
    protected void ProgressStart(int progressType, DTOLevel data) {

		// The engine supplies the tasks for this level id; TaskDatabase turns their ids into
		// names.
		var tasks = Match3Engine.LevelLoadController.GetLevelTasks(data.levelId);
        var eventParams = new Backoffice.SessionEventParams.ProgressStartEventParams();
        SetBaseData(eventParams);

        eventParams.category_type = "Match3";
		eventParams.category_id = string.Format("{0}_{1}", data.type, data.key);
		eventParams.keyid = match3Internal.GetInternalId(data.type, data.key, data.levelId);
        eventParams.is_time_depended = 0;
        eventParams.keyname = data.levelId.ToString();
        eventParams.main_level = MainLevel;
        eventParams.secondary_level = SecondaryLevel;
        eventParams.progress_type = progressType.ToString();
        eventParams.quest_order_id = 1;

		// Slot 1 holds the move budget of the level balance currently loaded in the engine, not a
		// value taken from data.
		eventParams.attributeData[1].Set("Moves", Match3Engine.LevelLoadController.currLevelBalance.steps);

        // Tasks fill attribute slots from 2 upward in enumeration order, each named by its task
        // and valued by its target count; for example, two tasks land in slots 2 and 3.
        int tasksIndex = 0;
        foreach (var task in tasks) {
            eventParams.attributeData[tasksIndex + 2].Set(TaskDatabase.GetNameByID(task.Value.Key), task.Value.Value);
            ++tasksIndex;
        }

        eventParams.attributeData[5].Set("bundle_ver", ResourceManager.GetGeneralSettings().MajorBundleVersionInt);

        eventParams.attributeData[7].Set("Tickets", 0);
        eventParams.attributeData[8].Set("LevelVersion", data.levelVersion);
        eventParams.attributeData[9].Set(match3Internal.GetInternalId(data.type, data.key, data.levelId), 0);
        eventParams.attributeData[10].Set(data.ABGroupName, data.ABVariant);
        // streakStep is written only when it holds an int, so a null value leaves slot 12 unset.
        if (data.streakStep is int) eventParams.attributeData[12].Set("CrownLevel", (int)data.streakStep);
        
		SetResourceData(eventParams.resourceData);

		// After the common balances in slots 1 to 4, booster counts go in slots 6 to 10: hammer
		// under "11", a fixed 0 under "7", two bombs under "8", lightning under "9" and
		// dynamite-and-lightning under "10". The same block recurs in the later events.
		eventParams.resourceData[6].Set(11.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer));
        eventParams.resourceData[7].Set(7.ToString(), 0);
        eventParams.resourceData[8].Set(8.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.TwoBombs));
        eventParams.resourceData[9].Set(9.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Lightning));
        eventParams.resourceData[10].Set(10.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.DynamiteAndLightning));

        analytics.AddEvent(eventParams);
    }

    /// <summary>
    /// Rebuilds a level description from the level recorded by LevelLoaded and reports it as an
    /// aborted finish. Only the type, key and level id are known here, so level version, tasks and
    /// A/B data are not sent.
    /// </summary>
    public void LevelAbort() {
        var lvl = GetLastLevel();
        var data = new DTOLevel {
            type = lvl.match3Type,
            key = lvl.match3TypeKey,
            levelId = lvl.match3Level
        };

        var eventParams = new Backoffice.SessionEventParams.ProgressFinishEventParams();
        SetBaseData(eventParams);

        eventParams.category_type = "Match3";
        eventParams.category_id = string.Format("{0}_{1}", data.type, data.key);
		eventParams.keyid = match3Internal.GetInternalId(data.type, data.key, data.levelId);
        eventParams.is_time_depended = 0;
        eventParams.keyname = data.levelId.ToString();
        eventParams.main_level = MainLevel;
        eventParams.state = AnalyticsConstants.GS_PROGRESS_STATUS_ABORT; //levelEnd
        eventParams.progress_type = AnalyticsConstants.GS_PROGRESS_TYPE_FINISH.ToString();
        eventParams.quest_order_id = 1;
        eventParams.secondary_level = SecondaryLevel;

        eventParams.attributeData[5].Set("bundle_ver", ResourceManager.GetGeneralSettings().MajorBundleVersionInt);

        // Slot 6 reports "0" coins received under product id "1".
        eventParams.attributeData[6].Set(1.ToString(), "0");

		// The attempt count is the game controller's stored fail count for this level key and
		// type.
		eventParams.attributeData[9].Set("LevelAttemptsCount", MonoSingleton<GameController>.Instance.GetMatch3Fails(data.key, data.type));
        if (data.streakStep is int) eventParams.attributeData[12].Set("CrownLevel", (int)data.streakStep);

        SetResourceData(eventParams.resourceData);

		eventParams.resourceData[6].Set(11.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer));
		eventParams.resourceData[7].Set(7.ToString(), 0);
		eventParams.resourceData[8].Set(8.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.TwoBombs));
		eventParams.resourceData[9].Set(9.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Lightning));
		eventParams.resourceData[10].Set(10.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.DynamiteAndLightning));

		// Hammer boosters used; 0 when the dictionary has no Hammer entry.
		eventParams.resourceData[11].Set("BoosterHammer", data.boosterUsed.ContainsKey(BoosterType.Hammer) ? data.boosterUsed[BoosterType.Hammer] : 0);

        InGameEvents.EventItem eventItem;
        InGameEvents.EventController eventController = MonoSingleton<GameController>.Instance.EventController;

        // Tournament ids go in attribute slots 13 to 15, positions (as names with value 0) in 16
        // to 18, and scores in resource slots 16 to 18, named like "day_scores".
        if (eventController != null) {
            if (eventController.TryGetByKey("Tournaments", out eventItem)) {
                TournamentEventItem tournament = (TournamentEventItem)eventItem;
                if (tournament) {
                    var dayPart = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.day);
                    var weekPart = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.week);
                    var monthPart = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.month);

                    eventParams.attributeData[13].Set(dayPart.Id, 0);
                    eventParams.attributeData[14].Set(weekPart.Id, 0);
                    eventParams.attributeData[15].Set(monthPart.Id, 0);

                    eventParams.attributeData[16].Set(dayPart.Position.ToString(), 0);
                    eventParams.attributeData[17].Set(weekPart.Position.ToString(), 0);
                    eventParams.attributeData[18].Set(monthPart.Position.ToString(), 0);

                    eventParams.resourceData[16].Set(string.Format("{0}_scores", dayPart.type.ToString()), dayPart.Scores);
                    eventParams.resourceData[17].Set(string.Format("{0}_scores", weekPart.type.ToString()), weekPart.Scores);
                    eventParams.resourceData[18].Set(string.Format("{0}_scores", monthPart.type.ToString()), monthPart.Scores);
                }
            }

            // The plain bank is tried first and the super bank is looked up only when the plain
            // one is not found; whichever is found supplies the balance in resource slot 14.
            if (eventController.TryGetByKey("PandaBank", out eventItem) || eventController.TryGetByKey("SuperPandaBank", out eventItem)) {
                PiggyBank.PiggyBankEventItem piggyBank = (PiggyBank.PiggyBankEventItem)eventItem;
                eventParams.resourceData[14].Set("panda_bank", piggyBank.Balance);
            }
        }
        // Queued through the previous-session path, like Disconnect.
        analytics.AddEventPreviusSession(eventParams);

		// Cleared only after the event above has taken the id as its keyid.
		ClearLevelInstance(data.type, data.key, data.levelId);
    }

    /// <summary>
    /// Opening a level only queues a progress start of the open type.
    /// </summary>
    public void LevelOpened(DTOLevel data) {
        ProgressStart(AnalyticsConstants.GS_PROGRESS_TYPE_OPEN, data);
    }

    public void LevelLoaded(DTOLevel data) {
        // Recorded before the events, so an abort after this point reports this level.
        SetLastLevel(data.type, data.key, data.levelId);
        // Level 1 also queues a "get" progress before the start; loading level 1 queues two
        // events, and any other level queues one.
        if (data.levelId == 1) ProgressStart(AnalyticsConstants.GS_PROGRESS_TYPE_GET, data);
        ProgressStart(AnalyticsConstants.GS_PROGRESS_TYPE_START, data);
    }

    /// <summary>
    /// A ranking result at tournament end, sent as a progress finish of the rank type. It sets no
    /// category id, key id or state, and does not read data.
    /// </summary>
    public void TournamentEnd(DTOTournamentEnd data) {
        var eventParams = new Backoffice.SessionEventParams.ProgressFinishEventParams();

        SetBaseData(eventParams);


        eventParams.progress_type = AnalyticsConstants.GS_PROGRESS_TYPE_RANK.ToString();
        eventParams.category_type = "Match3";
        eventParams.main_level = MainLevel;
        eventParams.secondary_level = SecondaryLevel;
        eventParams.attributeData[6].Set(1.ToString(), "0");
        SetResourceData(eventParams.resourceData);


        eventParams.resourceData[6].Set(11.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer));
        eventParams.resourceData[7].Set(7.ToString(), 0);
        eventParams.resourceData[8].Set(8.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.TwoBombs));
        eventParams.resourceData[9].Set(9.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Lightning));
        eventParams.resourceData[10].Set(10.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.DynamiteAndLightning));

        InGameEvents.EventItem eventItem;
        InGameEvents.EventController eventController = MonoSingleton<GameController>.Instance.EventController;

        if (eventController != null && eventController.TryGetByKey("Tournaments", out eventItem)) {
            TournamentEventItem tournament = (TournamentEventItem)eventItem;

            if (tournament) {
                var dayPart = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.day);
                var weekPart = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.week);
                var monthPart = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.month);

                eventParams.attributeData[13].Set(dayPart.Id, 0);
                eventParams.attributeData[14].Set(weekPart.Id, 0);
                eventParams.attributeData[15].Set(monthPart.Id, 0);

                eventParams.attributeData[16].Set(dayPart.Position.ToString(), 0);
                eventParams.attributeData[17].Set(weekPart.Position.ToString(), 0);
                eventParams.attributeData[18].Set(monthPart.Position.ToString(), 0);

                eventParams.resourceData[16].Set(string.Format("{0}_scores", dayPart.type.ToString()), dayPart.Scores);
                eventParams.resourceData[17].Set(string.Format("{0}_scores", weekPart.type.ToString()), weekPart.Scores);
                eventParams.resourceData[18].Set(string.Format("{0}_scores", monthPart.type.ToString()), monthPart.Scores);
            }
        }

        // The crown level here comes from the live streak event, not from level data.
        InGameEvents.EventItem streakEvent;
        if (eventController != null && eventController.TryGetByKey("StreakEvent", out streakEvent)) {
            Streak.StreakEventItem streak = (Streak.StreakEventItem)streakEvent;
            if (streak) {
                eventParams.attributeData[12].Set("CrownLevel", streak.CurrentLevel);
            }
        }

        analytics.AddEvent(eventParams);
    }

    /// <summary>
    /// Builds a finish event for a played level. The state is abort when the player exited;
    /// otherwise it is success or failure according to data.completed.
    /// </summary>
    protected void ProgressFinish(int progressType, DTOLevel data) {

        var eventParams = new Backoffice.SessionEventParams.ProgressFinishEventParams();
        SetBaseData(eventParams);

		var tasks = Match3Engine.LevelLoadController.GetLevelTasks(data.levelId);

        eventParams.category_type = "Match3";
		eventParams.category_id = string.Format("{0}_{1}", data.type, data.key);
		eventParams.keyid = match3Internal.GetInternalId(data.type, data.key, data.levelId);
        // Example: a finishRate of 0.5 gives "50.00%".
        eventParams.finish_rate = string.Format("{0:F2}%", data.finishRate * 100);
        eventParams.is_time_depended = 0;
        eventParams.keyname = data.levelId.ToString();
        eventParams.main_level = MainLevel;
        eventParams.state = data.exit ? AnalyticsConstants.GS_PROGRESS_STATUS_ABORT : data.completed ? AnalyticsConstants.GS_PROGRESS_STATUS_SUCCESS : AnalyticsConstants.GS_PROGRESS_STATUS_FAILURE; //1 - выйграл, 2 - проиграл, 3 - вышел из уровня
        eventParams.progress_type = progressType.ToString();
        eventParams.quest_order_id = 1;
        eventParams.secondary_level = SecondaryLevel;

		eventParams.attributeData[1].Set("Moves", data.movesSpent);

        // Collected counts per task fill slots from 2 upward; a task with no matching goal in
        // data.goals reports 0.
        int tasksIndex = 2;
        foreach (var task in tasks)
        {
            var taskName = TaskDatabase.GetNameByID(task.Value.Key);
            var completedTask = data.goals.Find(x => x.TargetId == task.Value.Key);
            eventParams.attributeData[tasksIndex].Set(taskName, completedTask == null ? 0 : completedTask.Collected);
            ++tasksIndex;
        }

        eventParams.attributeData[5].Set("bundle_ver", ResourceManager.GetGeneralSettings().MajorBundleVersionInt);

        // Coins received (currency key 1) go to slot 6 as a string, or "0" when there are none.
        eventParams.attributeData[6].Set(1.ToString(),
            data.currencyReceived.ContainsKey(1) ? data.currencyReceived[1].ToString() : "0");
		
        // Slot 7 takes the first currency received other than coins; when there is none,
        // FirstOrDefault gives the default pair and the slot is named "0".
        var dict = data.currencyReceived.FirstOrDefault(x => x.Key != 1);
		eventParams.attributeData[7].Set(dict.Key.ToString(), dict.Value);

        eventParams.attributeData[8].Set("LevelVersion", data.levelVersion);
        eventParams.attributeData[9].Set("LevelAttemptsCount", data.levelAttemptsCount);
        eventParams.attributeData[10].Set(data.ABGroupName, data.ABVariant);
        eventParams.attributeData[11].Set("tournaments_scores", data.tournament_scores);
        if (data.streakStep is int) eventParams.attributeData[12].Set("CrownLevel", (int)data.streakStep);
		SetResourceData(eventParams.resourceData);

		eventParams.resourceData[6].Set(11.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer));
		eventParams.resourceData[7].Set(7.ToString(), 0);
		eventParams.resourceData[8].Set(8.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.TwoBombs));
		eventParams.resourceData[9].Set(9.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Lightning));
		eventParams.resourceData[10].Set(10.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.DynamiteAndLightning));
		// After the booster counts come hammers used, moves bought under id "5" and coins spent
		// under id "1", in slots 11 to 13.
		eventParams.resourceData[11].Set("BoosterHammer", data.boosterUsed[BoosterType.Hammer]);
		eventParams.resourceData[12].Set(5.ToString(), data.stepPurchases);
		eventParams.resourceData[13].Set(1.ToString(), data.coinsSpent);

        InGameEvents.EventItem eventItem;
        InGameEvents.EventController eventController = MonoSingleton<GameController>.Instance.EventController;

        if (eventController != null) {
            if (eventController.TryGetByKey("Tournaments", out eventItem)) {
                TournamentEventItem tournament = (TournamentEventItem)eventItem;
                if (tournament) {
                    var dayPart = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.day);
                    var weekPart = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.week);
                    var monthPart = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.month);

                    eventParams.attributeData[13].Set(dayPart.Id, 0);
                    eventParams.attributeData[14].Set(weekPart.Id, 0);
                    eventParams.attributeData[15].Set(monthPart.Id, 0);

                    eventParams.attributeData[16].Set(dayPart.Position.ToString(), 0);
                    eventParams.attributeData[17].Set(weekPart.Position.ToString(), 0);
                    eventParams.attributeData[18].Set(monthPart.Position.ToString(), 0);

                    eventParams.resourceData[16].Set(string.Format("{0}_scores", dayPart.type.ToString()), dayPart.Scores);
                    eventParams.resourceData[17].Set(string.Format("{0}_scores", weekPart.type.ToString()), weekPart.Scores);
                    eventParams.resourceData[18].Set(string.Format("{0}_scores", monthPart.type.ToString()), monthPart.Scores);
                }
            }

            if (eventController.TryGetByKey("PandaBank", out eventItem) || eventController.TryGetByKey("SuperPandaBank", out eventItem)) {
                PiggyBank.PiggyBankEventItem piggyBank = (PiggyBank.PiggyBankEventItem)eventItem;
                eventParams.resourceData[14].Set("panda_bank", piggyBank.Balance);
            }
        }

        //Bonus Fill коэффициент
        if (data.x_booster_speed != 0f) {
			eventParams.bonus_fill_factor = data.x_booster_fill_count / data.x_booster_speed * 100;
		}
		else {
			eventParams.bonus_fill_factor = 0;
		}
		//Распределение вероятности выпадения фруктов
		foreach (var item in data.tilesRatio) {
			var customParam = eventParams.fruitProbabiltyData[item.Key];
			if (customParam != null) {
				customParam.Set(item.Value);
			}
		}

		analytics.AddEvent(eventParams);
	}

    /// <summary>
    /// A quest start. The category is the task type, and keyid joins "Quest", the type and the id;
    /// for example, type "Daily" with id "7" gives "Quest_Daily_7".
    /// </summary>
    public void QuestStart(DTOQuest data) {
        var eventParams = new Backoffice.SessionEventParams.ProgressStartEventParams();
        SetBaseData(eventParams);

        eventParams.category_type = "Quest";
        eventParams.category_id = data.taskType;
        eventParams.is_time_depended = 0;
        eventParams.keyid = string.Format("{0}_{1}_{2}", "Quest", data.taskType, data.taskId);
        eventParams.keyname = data.taskId;

        //1 -> 3 пришлось изменить. Квест триггер.
        eventParams.progress_type = AnalyticsConstants.GS_PROGRESS_TYPE_START.ToString();

        eventParams.quest_order_id = 1;
        eventParams.main_level = MainLevel;
        eventParams.secondary_level = SecondaryLevel;

        eventParams.attributeData[5].Set("bundle_ver", ResourceManager.GetGeneralSettings().MajorBundleVersionInt);

        // Only the first spent currency is reported, as its product name from AnalyticsConstants
        // and its amount; with nothing spent, the default pair casts key 0.
        var cost = data.currencySpent.FirstOrDefault();
        eventParams.attributeData[7]
                            .Set(AnalyticsConstants.GetProductByCurrency((SoftCurrencyType)cost.Key).Value, cost.Value);

        eventParams.resourceData[6].Set(11.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer));
        eventParams.resourceData[7].Set(7.ToString(), 0);
        eventParams.resourceData[8].Set(8.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.TwoBombs));
        eventParams.resourceData[9].Set(9.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Lightning));
        eventParams.resourceData[10].Set(10.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.DynamiteAndLightning));

		// SetResourceData writes only slots 1 to 4, so the booster slots filled above keep their
		// values.
		SetResourceData(eventParams.resourceData);

        analytics.AddEvent(eventParams);
    }

	/// <summary>
	/// A quest completion, always reported as a success with a 100% finish rate and "0" coins
	/// received in slot 6.
	/// </summary>
	public void QuestComplete(DTOQuest data) {
        var eventParams = new Backoffice.SessionEventParams.ProgressFinishEventParams();
        SetBaseData(eventParams);

        eventParams.category_type = "Quest";
        eventParams.category_id = data.taskType;
        eventParams.is_time_depended = 0;
        eventParams.keyid = string.Format("{0}_{1}_{2}", "Quest", data.taskType, data.taskId);
        eventParams.finish_rate = "100%";
        eventParams.keyname = data.taskId;

        //1 -> 4 пришлось изменить. Квест триггер.
        eventParams.progress_type = AnalyticsConstants.GS_PROGRESS_TYPE_FINISH.ToString();

        eventParams.quest_order_id = 1;
        eventParams.main_level = MainLevel;
        eventParams.state = AnalyticsConstants.GS_PROGRESS_STATUS_SUCCESS;
        eventParams.secondary_level = SecondaryLevel;

        eventParams.attributeData[5].Set("bundle_ver", ResourceManager.GetGeneralSettings().MajorBundleVersionInt);

		eventParams.attributeData[6].Set(1.ToString(), "0");

        var cost = data.currencySpent.FirstOrDefault();
        eventParams.attributeData[7]
            .Set(AnalyticsConstants.GetProductByCurrency((SoftCurrencyType)cost.Key).Value, cost.Value);

        eventParams.resourceData[6].Set(11.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer));
        eventParams.resourceData[7].Set(7.ToString(), 0);
        eventParams.resourceData[8].Set(8.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.TwoBombs));
        eventParams.resourceData[9].Set(9.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Lightning));
        eventParams.resourceData[10].Set(10.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.DynamiteAndLightning));

        InGameEvents.EventItem eventItem;
        InGameEvents.EventController eventController = MonoSingleton<GameController>.Instance.EventController;

        if (eventController != null) {

            // The same bank lookup as in LevelAbort: the plain bank first, the super bank only if
            // the plain one is not found.
            if (eventController.TryGetByKey("PandaBank", out eventItem) || eventController.TryGetByKey("SuperPandaBank", out eventItem)) {
                PiggyBank.PiggyBankEventItem piggyBank = (PiggyBank.PiggyBankEventItem)eventItem;
                eventParams.resourceData[14].Set("panda_bank", piggyBank.Balance);
            }

        }

        // Runs after the bank and booster slots, which it leaves alone because it writes only
        // slots 1 to 4.
        SetResourceData(eventParams.resourceData);

        analytics.AddEvent(eventParams);
	}

	/// <summary>
	/// A product movement tied to the level the engine currently has loaded. When data has no
	/// movement source, the level id is used instead; level 42 becomes "42".
	/// </summary>
	public void ProductMovements(DTOProduct data) {

		int levelId = Match3Engine.LevelLoadController.CurrentLevel;
		var type = Match3Engine.LevelLoadController.Match3Type;
		var key = Match3Engine.LevelLoadController.LevelKey ?? string.Empty;

        var eventParams = new Backoffice.SessionEventParams.ProductMovementEventParams();
        SetBaseData(eventParams);

        eventParams.main_level = MainLevel;
        eventParams.secondary_level = SecondaryLevel;
        eventParams.movement_source_id = string.IsNullOrEmpty(data.movement_source_id) ? levelId.ToString() : data.movement_source_id;
        eventParams.movement_source_type_id = data.movement_source_type_id;
        eventParams.product_action_id = data.product_action_id;
        eventParams.product_count = data.amount;
        eventParams.product_id = data.productId.ToString();
        eventParams.product_name = data.productName;
        eventParams.offer_id = data.offerId;
        eventParams.quest_order_id = 1;

        // keyid and slot 9 are set only when the current level has an internal id.
        string internalId = match3Internal.GetInternalId(type, key, levelId);
        if (!string.IsNullOrEmpty(internalId))
        {
            eventParams.keyid = internalId;
            eventParams.attributeData[9].Set(internalId, 0);
        }
        if (MonoSingleton<Match3AnalyiticsController>.HasInstance)
        {
            eventParams.attributeData[10].Set(MonoSingleton<Match3AnalyiticsController>.Instance.abGroupName, MonoSingleton<Match3AnalyiticsController>.Instance.abGroupVariant);
        }
        // Slot 1 flags rewarded movements with 1; slot 2 is named by the ad placement, with value
        // 0.
        eventParams.attributeData[1].Set("bonus", data.isReward ? 1 : 0);
        eventParams.attributeData[2].Set(data.ads_placement, 0);
        SetResourceData(eventParams.resourceData);

		eventParams.resourceData[6].Set(11.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer));
		eventParams.resourceData[7].Set(7.ToString(), 0);
		eventParams.resourceData[8].Set(8.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.TwoBombs));
		eventParams.resourceData[9].Set(9.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Lightning));
		eventParams.resourceData[10].Set(10.ToString(), MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.DynamiteAndLightning));

		// The single payment line is always coins, with product id "1" and the amount from
		// data.priceCoins.
		eventParams.payment_amount_1 = data.priceCoins;
		eventParams.payment_product_id_1 = 1.ToString();
		eventParams.payment_product_name_1 = "Coins";

		analytics.AddEvent(eventParams);
	}

	/// <summary>
	/// A product movement given by its values, sent as a DTOProduct.
	/// </summary>
	public void ProductMovements(int productId, string productName, int movementSourceTypeId, int productActionId, int amount, int priceCoins, string offerId, string movementSourceId) {
		// The reward flag and ad placement are not among the arguments, so they keep their
		// DTOProduct defaults.
		ProductMovements(new DTOProduct {
			productId = productId,
			productName = productName,
			movement_source_type_id = movementSourceTypeId,
			product_action_id = productActionId,
			amount = amount,
			priceCoins = priceCoins,
			offerId = offerId,
			movement_source_id = movementSourceId
		});
	}

	/// <summary>
	/// Trigger view events.
	/// </summary>
	/// <param name="iapProduct"></param>
	/// <param name="triggerType"></param>
	/// <param name="triggerTypeId"></param>
	/// <param name="player_location"></param>
	public void DepositTrigger(IAPProduct iapProduct, string triggerType, int triggerTypeId, string player_location) {

		var eventParams = new Backoffice.SessionEventParams.DepositTriggerEventParams();
		SetBaseData(eventParams);
		// This event keeps its balances in the resources field, not in resourceData.
		SetResourceData(eventParams.resources);
		// Reads the internal id for the product key, the same kind of id SendTransaction
		// generates.
		eventParams.internal_transaction_id = MonoSingleton<IapController>.Instance.Internal.GetInternalId(iapProduct.Key);
		eventParams.main_level = MainLevel;
		eventParams.trigger_id = iapProduct.Key;
		eventParams.trigger_type_id = triggerTypeId.ToString();
		eventParams.trigger_type = triggerType;
		eventParams.player_location = player_location;

        // Lists the pack contents as "Name_Count" entries joined by '|'; for example, products A
        // and B with counts 100 and 2 give "A_100|B_2". item_id is left empty.
        var sb = new StringBuilder();
		for (int i = 0; i < iapProduct.ProductsPack.Products.Count; i++) {
			if (i > 0) {
                sb.Append('|');
			}

			var product = iapProduct.ProductsPack.Products[i];
			var source = product.Source;
            sb.AppendFormat("{0}_{1}", source.ProductName, product.Count);
        }

        eventParams.item_id = string.Empty;
        eventParams.item_name = sb.ToString();
        analytics.AddEvent(eventParams);
    }

	#endregion //IEnterHandler

	#region IGameAnalyticsHandler

    /// <summary>
    /// The finish is always reported first, and clearing on failure comes after it, so the finish
    /// event still carries the level's id. On success, a second finish of the claim type follows
    /// with the same data.
    /// </summary>
    public void LevelComplete(DTOLevel data) {
        ProgressFinish(AnalyticsConstants.GS_PROGRESS_TYPE_FINISH, data);
        //Специально обнуляем идентификатор матча, если был провал.
        if (!data.completed) {
            ClearLevelInstance(data.type, data.key, data.levelId);
        }
        if (data.completed) ProgressFinish(AnalyticsConstants.GS_PROGRESS_TYPE_CLAIM, data);
    }

    /// <summary>
    /// Accepts the call and queues nothing; the handler methods that follow are empty as well.
    /// </summary>
    public void AccountEntered() {

    }

    public void SetPushToken(string token) {

    }

    public void ConnectToFacebook(int levelId) {

    }

    public void DisconnectFacebook(int levelId) {

    }

    public void Unsync(DTOUnsync data) {

    }

    public void DailyBonus(DTODailyBonus data) {

    }

    public void LocationOpened(DTOLocation data) {

    }

    public void SpecialOfferPurchase(GameSpecialOffer gameSpecialOffer) {

    }

    public void SendDeviceInfo(AnalyticsUtils.DeviceInfo info) {

    }

    public void Balance(DTOBalance data) {

    }

    #region ITournamentsHandler
    /// <summary>
    /// Tournament tracking calls are accepted and ignored.
    /// </summary>
    public void TournamentUpdate(TrackTournamentData data) {

    }

    public void TournamentClickOn(TrackTournamentData data) {

    }

    public void TournamentTutorSeq(int tutorialStepId) {

    }
    #endregion //ITournamentsHandler

    public void TrackBankPopupEvents() {

    }
    #endregion //IGameAnalyticsHandler

    /// <summary>
    /// The remaining level and user hooks are empty and queue no events.
    /// </summary>
    public void LevelFirstMoveMaked(DTOLevel data) {

    }

    public void ProgressionEndLevel(DTOLevel data) {

    }

	public void SetUserID(string userID, int levelId) {
	}
}
