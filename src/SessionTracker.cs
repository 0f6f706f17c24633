/*
 * Collects analytics events into per-session packs keyed by session id, builds the payload
 * dictionaries for quest, level, login, product, purchase and profile events, and keeps the packs
 * across app runs. Each public Add*Event method ends in the private AddEvent. That method ignores
 * events until player progress is loaded, and otherwise creates the session's pack when it is
 * first needed. Packs are written to PlayerPrefs on pause, on destroy or through SaveSession,
 * together with the current session id and a Disconnect event stamped five minutes ahead. The
 * constructor reads them back and appends that Disconnect event to its session. TrackOfflineEvents
 * moves events gathered under "UNAUTH" onto the real session id and asks every pack to send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Network;
using Match3Engine;
using UnityEngine;

public class SessionTracker
{
	/// <summary>
	/// Pending events grouped by session id. Packs are created by AddEvent, by ReadEventsFromDisk
	/// and by AddPreviousDisconnectEvent, and UpdateSessionId merges one pack into another and
	/// removes it.
	/// </summary>
	private readonly Dictionary<string, GameServerOfflineEventsPack> _sessionPacks = new Dictionary<string, GameServerOfflineEventsPack>();

	/// <summary>
	/// Time of the last OnAppPause in milliseconds; it stays 0 until the first pause, and the 0
	/// makes OnAppResume skip its gap check.
	/// </summary>
	private long _pauseTime;

	/// <summary>
	/// Filled lazily by the TaskDatabase property below.
	/// </summary>
	private TaskDataBase taskDatabase;

	public Match3Internal Internal { get; set; }

	public TaskDataBase TaskDatabase
	{
		get
		{
			// The negation relies on the type's bool conversion, so a missing reference triggers a
			// load from ResourceManager on first access.
			if (!taskDatabase)
			{
				taskDatabase = ResourceManager.GetTaskSettings();
			}
			return taskDatabase;
		}
	}

	public SessionTracker()
	{
		// Reading comes first, so events restored from the last run are already in _sessionPacks
		// before any new event is added.
		ReadEventsFromDisk();
		Internal = new Match3Internal();
	}

	/// <summary>
	/// Appends the old session's events after any events the new session already has, then drops
	/// the old key; does nothing if the old id has no pack. Example: "UNAUTH" holding 3 events and
	/// "s1" holding 2 leaves "s1" with 5 and no "UNAUTH" entry.
	/// </summary>
	public void UpdateSessionId(string oldSessionId, string newSessionId)
	{
		if (!_sessionPacks.ContainsKey(oldSessionId))
		{
			return;
		}
		if (!_sessionPacks.ContainsKey(newSessionId))
		{
			_sessionPacks.Add(newSessionId, new GameServerOfflineEventsPack(newSessionId));
		}
		_sessionPacks[newSessionId].List.AddRange(_sessionPacks[oldSessionId].List);
		_sessionPacks.Remove(oldSessionId);
	}

	public void TrackOfflineEvents()
	{
		string currentSessionId = GameServer.Instance.GetCurrentSessionId();
		// Events recorded before authentication sit under "UNAUTH"; they are merged and sent only
		// once a real session id exists, and every pack is sent, not just the current one.
		if (!"UNAUTH".Equals(currentSessionId))
		{
			UpdateSessionId("UNAUTH", currentSessionId);
			foreach (GameServerOfflineEventsPack value in _sessionPacks.Values)
			{
				value.SendAll();
			}
		}
	}

	public void OnReadSave()
	{
	}

	public void OnAppPause()
	{
		// The pause time is stored before saving so OnAppResume can measure how long the app was
		// away.
		_pauseTime = DateTimeUtils.GetCurrentTimeInMs();
		SaveEventsToDisk();
	}

	public void OnAppResume()
	{
		// Only a gap of more than 600000 ms (ten minutes) counts. Example: paused at 1,000,000 and
		// resumed at 1,700,000 gives 1,700,000 > 1,600,000, so both events are recorded.
		if (_pauseTime > 0 && DateTimeUtils.GetCurrentTimeInMs() > _pauseTime + 600000)
		{
			string currentSessionId = GameServer.Instance.GetCurrentSessionId();
			bool isOnline = GameServer.Instance.IsOnline();
			// The Disconnect event is back-dated to the pause time, and the Connect event below
			// uses the current time. Both events share the online flag read at resume.
			AddEvent(currentSessionId, GameServerOfflineEventType.Disconnect, isOnline, _pauseTime, new Dictionary<string, object> { 
			{
				"linked_player_id",
				GameServer.Instance.GetActualId
			} });
			AddEvent(currentSessionId, GameServerOfflineEventType.Connect, isOnline);
		}
	}

	public void OnAppDestroy()
	{
		SaveEventsToDisk();
	}

	public void AddQuestProgressEvent(string questId, GameServerOfflineEventType eventType, int progressType)
	{
		ProgressData progressData = StorageController.Instance.data.progressData;
		AdditionalMatch3Data match3Data = progressData.GetMatch3Data("Materials", Match3Type.Additional);
		// keyid is "Quest_" followed by the quest id, since "Quest" has no spaces to strip;
		// category_id is sent as a string.
		AddEvent(eventType, new Dictionary<string, object>
		{
			{
				"category_id",
				AnalyticsConstants.GS_CATEGORY_TYPE_ID_QUEST.ToString()
			},
			{ "category_type", "Quest" },
			{ "is_time_depended", 0 },
			{
				"keyid",
				string.Format("{0}_{1}", "Quest".Replace(" ", string.Empty), questId)
			},
			{ "keyname", questId },
			{ "progress_type", progressType },
			{
				"quest_order_id",
				1
			},
			{ "movement_source_id", questId },
			{ "finish_rate", "100%" }
		});
	}

	public void AddLoginEvent()
	{
		// Appending string.Empty makes device_id a string, turning a null identifier into an empty
		// one; locale is lowercased.
		AddEvent(GameServerOfflineEventType.Login, new Dictionary<string, object>
		{
			{
				"os_version",
				AppUtils.GetMobileOSVersion()
			},
			{
				"device_id",
				SystemInfo.deviceUniqueIdentifier + string.Empty
			},
			{
				"device_description",
				AppUtils.GetDeviceModel()
			},
			{
				"device_advertising_id",
				AppUtils.GetAdvertisingId()
			},
			{
				"locale",
				Language.CurrentLanguage().ToString().ToLower()
			},
			{
				"game_version",
				Application.version
			},
			{
				"resolution",
				AppUtils.GetScreenResolutionString()
			},
			{
				"linked_player_id",
				GameServer.Instance.GetActualId
			}
		});
	}

	public void AddLevelProgressEvent(GameServerOfflineEventType eventType, int progressType, int levelNum, TrackLevelData data = null)
	{
		// Only these four match-3 types produce a level event; any other type returns without
		// recording anything.
		if (LevelLoadController.Match3Type != Match3Type.Additional && LevelLoadController.Match3Type != Match3Type.Training && LevelLoadController.Match3Type != Match3Type.Business && LevelLoadController.Match3Type != Match3Type.Default)
		{
			return;
		}
		ProgressData progressData = StorageController.Instance.data.progressData;
		AdditionalMatch3Data match3Data = progressData.GetMatch3Data("Materials", Match3Type.Additional);
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// These defaults also apply to a Training level whose LevelKey matches none of the cases
		// below.
		string categoryType = "Regular level";
		int categoryId = AnalyticsConstants.GS_CATEGORY_TYPE_ID_REGULAR_LEVEL;
		switch (LevelLoadController.Match3Type)
		{
		case Match3Type.Additional:
			categoryType = "Animal levels";
			categoryId = AnalyticsConstants.GS_CATEGORY_TYPE_ID_ANIMALS_LEVEL;
			break;
		case Match3Type.Business:
			// Business and training category types embed the LevelKey, so their keyid differs per
			// key as well as per level number.
			categoryType = "Food cart upgrade level_" + LevelLoadController.LevelKey;
			categoryId = AnalyticsConstants.GS_CATEGORY_TYPE_ID_FOOD_CART_LEVEL;
			break;
		case Match3Type.Training:
			switch (LevelLoadController.LevelKey)
			{
			case "TigerMaleJump":
				categoryType = "Tiger traning_" + LevelLoadController.LevelKey;
				categoryId = AnalyticsConstants.GS_CATEGORY_TYPE_ID_TIGER_LEVEL;
				break;
			case "PantherMaleSalto":
			case "PantherMaleJump":
				categoryType = "panther traning_" + LevelLoadController.LevelKey;
				categoryId = AnalyticsConstants.GS_CATEGORY_TYPE_ID_PANTHER_LEVEL;
				break;
			case "LionMaleJumpFail":
			case "LionMaleJump":
				categoryType = "Lion traning_" + LevelLoadController.LevelKey;
				categoryId = AnalyticsConstants.GS_CATEGORY_TYPE_ID_LION_LEVEL;
				break;
			}
			break;
		case Match3Type.Default:
			categoryType = "Regular level";
			categoryId = AnalyticsConstants.GS_CATEGORY_TYPE_ID_REGULAR_LEVEL;
			break;
		}
		dictionary.Add("category_id", categoryId.ToString());
		dictionary.Add("category_type", categoryType);
		dictionary.Add("is_time_depended", 0);
		// keyid is the category type with spaces removed, then "_" and the level number. Example:
		// "Animal levels" at level 12 gives "Animallevels_12".
		dictionary.Add("keyid", categoryType.Replace(" ", string.Empty) + "_" + levelNum);
		dictionary.Add("keyname", levelNum);
		dictionary.Add("progress_type", progressType);
		dictionary.Add("secondary_level", match3Data.level);
		dictionary.Add("quest_order_id", 1);
		// Each task value pairs a task id (Key, matched against TargetId and named through
		// TaskDatabase) with a target amount (Value).
		Dictionary<string, KeyValuePair<int, int>> levelTasks = LevelLoadController.GetLevelTasks(levelNum);
		dictionary.Add("attribute_name1", "Moves");
		dictionary.Add("attribute_value1", LevelLoadController.currLevelBalance.steps);
		// Task attributes are numbered from slot 2 because slot 1 holds Moves, so three tasks fill
		// slots 2, 3 and 4.
		int taskIndex = 0;
		using (Dictionary<string, KeyValuePair<int, int>>.Enumerator enumerator = levelTasks.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, KeyValuePair<int, int>> task = enumerator.Current;
				string nameByID = TaskDatabase.GetNameByID(task.Value.Key);
				dictionary.Add("attribute_name" + (taskIndex + 2), nameByID);
				// The value starts as null and stays null for progress types other than START and
				// FINISH.
				dictionary.Add("attribute_value" + (taskIndex + 2), null);
				TaskDataBase taskSettings = ResourceManager.GetTaskSettings();
				// START reports the target amount. FINISH reports how much of the matching goal
				// was collected, or 0 when no goal targets that task id.
				if (progressType == AnalyticsConstants.GS_PROGRESS_TYPE_START)
				{
					dictionary["attribute_value" + (taskIndex + 2)] = task.Value.Value;
				}
				if (progressType == AnalyticsConstants.GS_PROGRESS_TYPE_FINISH)
				{
					CollectingTask collectingTask = data.goals.Find((CollectingTask x) => x.TargetId == task.Value.Key);
					if (collectingTask != null)
					{
						dictionary["attribute_value" + (taskIndex + 2)] = collectingTask.Collected;
					}
					else
					{
						dictionary["attribute_value" + (taskIndex + 2)] = 0;
					}
				}
				taskIndex++;
			}
		}
		// Slot 5 counts unlocked enclosures and is added only when a GameController and its
		// Journal exist.
		if (MonoSingleton<GameController>.HasInstance && MonoSingleton<GameController>.Instance.Journal != null)
		{
			dictionary.Add("attribute_name5", "Enclosures");
			dictionary.Add("attribute_value5", MonoSingleton<GameController>.Instance.Journal.GetJournalAnimalAreas().Count((KeyValuePair<string, JournalAnimalArea> x) => x.Value.Unlocked));
		}
		dictionary.Add("attribute_name6", "Friends Photos");
		dictionary.Add("attribute_value6", string.Empty);
		dictionary.Add("attribute_name7", "Tickets");
		dictionary.Add("attribute_value7", 0);
		// A/B test data goes in slot 10 only when abData.level is nonzero; a null group id is sent
		// as an empty string.
		if (StorageController.Instance.data.abData.level != 0)
		{
			dictionary.Add("attribute_name10", StorageController.Instance.data.abData.groupId ?? string.Empty);
			dictionary.Add("attribute_value10", StorageController.Instance.data.abData.variant);
		}
		if (progressType == AnalyticsConstants.GS_PROGRESS_TYPE_START)
		{
			// START clears the stored instance id for this type, key and level before reading it.
			// FINISH and CLAIM below only read it, without clearing.
			Internal.ClearId(LevelLoadController.Match3Type, LevelLoadController.LevelKey, LevelLoadController.CurrentLevel);
			string internalId = Internal.GetInternalId(LevelLoadController.Match3Type, LevelLoadController.LevelKey, LevelLoadController.CurrentLevel);
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("START: " + internalId);
			}
			dictionary.Add("attribute_name9", "level_instance_id");
			dictionary.Add("attribute_value9", internalId);
		}
		if ((progressType == AnalyticsConstants.GS_PROGRESS_TYPE_FINISH || progressType == AnalyticsConstants.GS_PROGRESS_TYPE_CLAIM) && data != null)
		{
			// For FINISH or CLAIM with data, Moves is replaced by the moves actually spent,
			// including added moves. Example: 18 spent plus 5 added gives 23.
			dictionary["attribute_value1"] = data.movesSpent + data.addMovesSpent;
			string internalId2 = Internal.GetInternalId(LevelLoadController.Match3Type, LevelLoadController.LevelKey, LevelLoadController.CurrentLevel);
			dictionary.Add("attribute_name9", "level_instance_id");
			dictionary.Add("attribute_value9", internalId2);
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log(((progressType != AnalyticsConstants.GS_PROGRESS_TYPE_FINISH) ? "CLAIM: " : "FINISH: ") + internalId2);
			}
			dictionary.Add("resource11_id", AnalyticsConstants.GS_PRODUCT_BOOSTER_HAMMER_ID.ToString());
			int value = 0;
			// The hammer count stays 0 when there is no usage map or it has no Hammer entry.
			if (data.boostersUsage != null)
			{
				data.boostersUsage.TryGetValue(BoosterType.Hammer, out value);
			}
			dictionary.Add("resource_amount_11", value);
			dictionary.Add("resource12_id", AnalyticsConstants.GS_PRODUCT_MOVES_ID.ToString());
			dictionary.Add("resource_amount_12", data.stepPurchases);
			dictionary.Add("resource13_id", "1");
			dictionary.Add("resource_amount_13", data.coinsSpent);
			// Exit takes precedence: an exited level is an abort even if it also failed. Otherwise
			// a level that did not fail is a success, and the remaining case is a failure.
			int state = AnalyticsConstants.GS_PROGRESS_STATUS_FAILURE;
			if (data.exit)
			{
				state = AnalyticsConstants.GS_PROGRESS_STATUS_ABORT;
			}
			else if (!data.failed)
			{
				state = AnalyticsConstants.GS_PROGRESS_STATUS_SUCCESS;
			}
			dictionary.Add("state", state);
			if (data.goals != null && data.goals.Count > 0)
			{
				float completedGoals = 0f;
				foreach (CollectingTask goal in data.goals)
				{
					if (goal.Complete)
					{
						completedGoals += 1f;
					}
				}
				// Reported only when goals exist, scaling finishRate to a percentage. Example:
				// 0.75 becomes "75%".
				dictionary.Add("finish_rate", string.Format("{0}%", data.finishRate * 100f));
			}
		}
		AddEvent(eventType, dictionary);
	}

	public void AddEvent(GameServerOfflineEventType type, Dictionary<string, object> rest = null)
	{
		// Stamps the event with the current session id and online state; a customTime of 0 is
		// passed, unlike the back-dated Disconnect event in OnAppResume.
		string currentSessionId = GameServer.Instance.GetCurrentSessionId();
		bool isOnline = GameServer.Instance.IsOnline();
		AddEvent(currentSessionId, type, isOnline, 0L, rest);
	}

	public void SaveSession()
	{
		SaveEventsToDisk();
	}

	public void AddProductMovementEvent(int productId, string productName, int sourceTypeId, int actionId, int amount, int priceCoins = 0, string offerId = "", string movement_source_id = "")
	{
		int match3Level = StorageController.Instance.data.progressData.Match3Level;
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("movement_source_type_id", sourceTypeId);
		// An explicit movement_source_id wins. Otherwise the four level source types use the
		// current level, and any other source type sends no movement_source_id.
		if (!string.IsNullOrEmpty(movement_source_id))
		{
			dictionary.Add("movement_source_id", movement_source_id);
		}
		else if (sourceTypeId == AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_ANIMAL_LEVEL || sourceTypeId == AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_MAIN_LEVEL || sourceTypeId == AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_TRAINING_LEVEL || sourceTypeId == AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_BUSSINES_LEVEL)
		{
			dictionary.Add("movement_source_id", LevelLoadController.CurrentLevel);
		}
		dictionary.Add("package_id", 1.ToString());
		dictionary.Add("product_action_id", actionId);
		dictionary.Add("product_count", amount);
		dictionary.Add("offer_id", offerId);
		dictionary.Add("product_id", productId.ToString());
		dictionary.Add("product_name", productName);
		// key_id is the product name with spaces removed plus "_" and the player's match-3 level,
		// for example "Extra Moves" at level 40 gives "ExtraMoves_40".
		dictionary.Add("key_id", productName.Replace(" ", string.Empty) + "_" + match3Level);
		dictionary.Add("quest_order_id", 1);
		// Payment fields describing the gold price are added only when a positive coin price is
		// given.
		if (priceCoins > 0)
		{
			dictionary.Add("payment_amount_1", priceCoins);
			dictionary.Add("payment_product_id_1", AnalyticsConstants.GS_PRODUCT_GOLD_ID.ToString());
			dictionary.Add("payment_product_name_1", "Gold");
		}
		if (StorageController.Instance.data.abData.level != 0)
		{
			dictionary.Add("attribute_name10", StorageController.Instance.data.abData.groupId ?? string.Empty);
			dictionary.Add("attribute_value10", StorageController.Instance.data.abData.variant);
		}
		AddEvent(GameServerOfflineEventType.ProductMovements, dictionary);
	}

	public void AddIAPEvent(GameServerOfflineEventType type, IAPProduct iapProduct, MetaData metaData, int txnStatus = 0)
	{
		IapController iapController = MonoSingleton<IapController>.Instance;
		// A previous product is looked up only for offer products that name a PreviousKey; in
		// every other case it is null and the bonus and offer fields are left out.
		IAPProduct previousProduct = ((!iapProduct.IsOfferProduct || string.IsNullOrEmpty(iapProduct.PreviousKey)) ? null : iapController.ProductsStorage.GetItemByProductKey(iapProduct.PreviousKey));
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("deposit_amount", Convert.ToSingle(metaData.localizedPrice));
		dictionary.Add("deposit_currency", metaData.currencyCode);
		dictionary.Add("internal_transaction_id", metaData.internalTxnId);
		// Only TransactionResult events carry the external transaction id and status, while
		// SendTransaction events get the source, offer and payment method fields below.
		if (type == GameServerOfflineEventType.TransactionResult)
		{
			dictionary.Add("external_transaction_id", metaData.externalTxnId);
			dictionary.Add("transaction_status_id", txnStatus);
		}
		dictionary.Add("offer_id", iapProduct.Key);
		int totalCoinsValue = iapProduct.GetTotalCoinsValue();
		dictionary.Add("receive_amount_1", totalCoinsValue);
		if (iapProduct.IsOfferProduct && previousProduct != null)
		{
			// The bonus is the coin difference from the previous product. Example: an offer giving
			// 1200 coins over a base of 1000 reports 200.
			int value = totalCoinsValue - previousProduct.GetTotalCoinsValue();
			dictionary.Add("bonus_amount_1", value);
		}
		if (type == GameServerOfflineEventType.SendTransaction)
		{
			dictionary.Add("transaction_source_id", 0);
			if (iapProduct.IsOfferProduct && previousProduct != null)
			{
				dictionary.Add("original_offer_amount", Convert.ToSingle(previousProduct.GetPrice()));
				// Finds the first special offer whose product key equals this product's Key; a
				// segment id is sent only when that offer is an AdvancedStoreSpecialOffer.
				ISpecialOfferProduct specialOfferProduct = Enumerable.FirstOrDefault(MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOffersProducts(), (ISpecialOfferProduct x) => x.GetProductKey() == iapProduct.Key);
				if (specialOfferProduct != null && specialOfferProduct is AdvancedStoreSpecialOffer)
				{
					AdvancedStoreSpecialOffer advancedStoreSpecialOffer = specialOfferProduct as AdvancedStoreSpecialOffer;
					dictionary.Add("offer_segment_id", advancedStoreSpecialOffer.currentSegmentOfferID);
				}
				dictionary.Add("attribute_name8", "price_usd");
				dictionary.Add("attribute_value8", iapProduct.PriceUSD);
			}
			dictionary.Add("payment_method_id", iapController.PaymentSystem.GetPaymentMethodId());
		}
		if (StorageController.Instance.data.abData.level != 0)
		{
			dictionary.Add("attribute_name10", StorageController.Instance.data.abData.groupId ?? string.Empty);
			dictionary.Add("attribute_value10", StorageController.Instance.data.abData.variant);
		}
		AddEvent(type, dictionary);
	}

	public void AddUserProfileEvent(Dictionary<string, object> data)
	{
		AddEvent(GameServerOfflineEventType.UserProfile, data);
	}

	private bool IsProgressLoaded()
	{
		// True only when the StorageController singleton exists and both its data and Progress are
		// non-null.
		return MonoSingleton<StorageController>.HasInstance && MonoSingleton<StorageController>.Instance.data != null && MonoSingleton<StorageController>.Instance.Progress != null;
	}

	private void AddEvent(string sessionId, GameServerOfflineEventType type, bool isOnlineEvent, long customTime = 0L, Dictionary<string, object> rest = null)
	{
		// While progress is not loaded, events are dropped without being queued.
		if (IsProgressLoaded())
		{
			if (!_sessionPacks.ContainsKey(sessionId))
			{
				_sessionPacks.Add(sessionId, new GameServerOfflineEventsPack(sessionId));
			}
			_sessionPacks[sessionId].AddEvent(type, isOnlineEvent, customTime, rest);
		}
	}

	private void SaveEventsToDisk()
	{
		// Empty packs are not written. The in-memory packs are kept, so a later save writes the
		// full set again over the same key.
		IEnumerable<GameServerOfflineEventsPack> packs = from x in _sessionPacks.Values
			where !x.IsEmpty
			select x;
		string value = SerializationUtils.Serialize(new SessionsDTO
		{
			Packs = new List<GameServerOfflineEventsPack>(packs),
			BreakSid = GameServer.Instance.GetCurrentSessionId(),
			BreakEvent = new GameServerOfflineEvent(GameServerOfflineEventType.Disconnect, GameServer.Instance.IsOnline(), DateTimeUtils.GetCurrentTimeInMs() + 300000, new Dictionary<string, object> { { "linked_player_id", GameServer.Instance.GetActualId } })
		});
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("SavingEvents: " + value);
		}
		// A failed write is only logged, so the events stay in memory but are not saved for the
		// next run.
		try
		{
			PlayerPrefs.SetString("SESSIONS_HISTORY", value);
		}
		catch (Exception ex)
		{
			Debug.Log("WRITE SESSIONS TO PREFS EXCEPTION " + ex.Message);
		}
	}

	private void AddPreviousDisconnectEvent(SessionsDTO sessionDTO)
	{
		string breakSid = sessionDTO.BreakSid;
		// With no stored session id the saved break event is ignored; otherwise it is appended to
		// that session's pack, which is created if absent.
		if (!string.IsNullOrEmpty(breakSid))
		{
			if (!_sessionPacks.ContainsKey(breakSid))
			{
				_sessionPacks.Add(breakSid, new GameServerOfflineEventsPack(breakSid));
			}
			_sessionPacks[breakSid].List.Add(sessionDTO.BreakEvent);
		}
	}

	private void ReadEventsFromDisk()
	{
		try
		{
			string savedSessions = PlayerPrefs.GetString("SESSIONS_HISTORY");
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("Reading events: " + savedSessions);
			}
			if (!string.IsNullOrEmpty(savedSessions))
			{
				// The key is deleted before deserializing, so a payload that fails to parse is not
				// read again on the next launch.
				PlayerPrefs.DeleteKey("SESSIONS_HISTORY");
				SessionsDTO sessionsDTO = SerializationUtils.Deserialize<SessionsDTO>(savedSessions);
				// Restored packs are keyed by their own SessionId. Any exception here or during
				// parsing lands in the catch below, which logs only in debug mode.
				sessionsDTO.Packs.ForEach(delegate(GameServerOfflineEventsPack x)
				{
					_sessionPacks.Add(x.SessionId, x);
				});
				AddPreviousDisconnectEvent(sessionsDTO);
			}
			else if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("No sessions data stored yet");
			}
		}
		catch (Exception ex)
		{
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("READ SESSIONS FROM PREFS EXCEPTION " + ex.Message);
			}
		}
	}
}
