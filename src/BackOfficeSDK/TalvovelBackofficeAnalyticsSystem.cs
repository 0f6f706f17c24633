/*
 * Forwards game analytics calls to the BackOffice SDK. Each tracking method creates its own
 * CustomParams, fills it through the AddParam overloads and hands it to CustomEvent. AddParam also
 * appends a readable line to the shared log string, and CustomEvent wraps that text, sends the
 * event, prints it to the Unity console when LogEnable is set, and then clears it. AppOpen,
 * SetPushToken, SetUserID and Purchase call BackOffice directly and leave the log untouched. Awake
 * sets the initial LogEnable value from the analytics settings.
 */
using System.Collections.Generic;
using Match3Engine;
using DevToDev;

namespace BackOfficeSDK
{
	/// <summary>
	/// Unity singleton that implements IAnalyticsSystem by forwarding to BackOffice. Most methods
	/// build one CustomParams, fill it with AddParam and send it as a single named event.
	/// </summary>
	public class TalvovelBackofficeAnalyticsSystem : MonoSingleton<TalvovelBackofficeAnalyticsSystem>, IAnalyticsSystem
	{
		/// <summary>
		/// One "key:value" line per parameter. The lines pile up in the log field until the event
		/// is sent.
		/// </summary>
		private const string LOG_FORMAT_PARAM = "{0}:{1}\n";
		/// <summary>
		/// Event name as a header, followed by the parameter lines collected for it.
		/// </summary>
		private const string LOG_FORMAT_EVENT = "[BackofficeTalvovel]: {0}:\n{1}";

		/// <summary>
		/// Backing field for LogEnable. It stays false until Awake reads the settings, so events
		/// sent before Awake are not printed.
		/// </summary>
		private bool logEnable;
		/// <summary>
		/// App key passed to BackOffice.AppOpen for production builds. AppOpen picks between this
		/// key and DEVELOP_APP_KEY.
		/// </summary>
		private const string PRODUCTION_APP_KEY = "Family Zoo";
		private const string DEVELOP_APP_KEY = "Family Zoo QA";

		/// <summary>
		/// Text of the event being built. All events share it, so each event's AddParam calls and
		/// its CustomEvent call must run without another event being built in between. It is
		/// emptied after every send.
		/// </summary>
		private string log = string.Empty;

		#region Public methods

		/// <summary>
		/// When true, CustomEvent prints each event's assembled text through UnityEngine.Debug.Log.
		/// When false, the text is still built but thrown away after sending.
		/// </summary>
		public bool LogEnable
		{
			get { return logEnable; }
			set { logEnable = value; }
		}

		#endregion

		#region Private methods

		#region Add params

		/// <summary>
		/// Each overload stores the value with the matching typed Put call and appends one
		/// LOG_FORMAT_PARAM line. There is no bool or float overload, so callers pass bools as 1 or
		/// 0 and cast floats to double. Example: AddParam(cep, "level_id", 12) appends
		/// "level_id:12\n".
		/// </summary>
		private void AddParam(CustomParams cep, string key, int value)
		{
			cep.PutInt(key, value);
			log += string.Format(LOG_FORMAT_PARAM, key, value);
		}

		/// <summary>
		/// Long version of AddParam. It stores the value with PutLong and logs it the same way as
		/// the int version.
		/// </summary>
		private void AddParam(CustomParams cep, string key, long value)
		{
			cep.PutLong(key, value);
			log += string.Format(LOG_FORMAT_PARAM, key, value);
		}

		/// <summary>
		/// The log line uses string.Format without a format provider, so the current culture
		/// decides the decimal separator. Only the console text is affected, because the value
		/// itself goes through PutDouble.
		/// </summary>
		private void AddParam(CustomParams cep, string key, double value)
		{
			cep.PutDouble(key, value);
			log += string.Format(LOG_FORMAT_PARAM, key, value);
		}

		private void AddParam(CustomParams cep, string key, string value)
		{
			cep.PutString(key, value);
			// A null or empty string is sent unchanged, but the log shows it as "none".
			log += string.Format(LOG_FORMAT_PARAM, key, !string.IsNullOrEmpty(value) ? value : "none");
		}

		#endregion

		/// <summary>
		/// Overload with no parameters. It replaces any collected log text with the bare event name
		/// and sends null as the parameters.
		/// </summary>
		private void CustomEvent(string eventName)
		{
			// Any lines that AddParam collected before this call are overwritten here and never
			// printed.
			log = eventName;
			BackOffice.SendEvent(eventName, null);

			if (LogEnable)
			{
				UnityEngine.Debug.Log(log);
			}

			log = string.Empty;
		}

		/// <summary>
		/// Traced example: after AddParam(cep, "day", 3) the log is "day:3\n". After formatting it
		/// becomes "[BackofficeTalvovel]: daily_bonus:\nday:3\n", which is what Debug.Log prints.
		/// </summary>
		private void CustomEvent(string eventName, CustomParams cep)
		{
			// Wraps the lines collected by AddParam under the event name before sending.
			log = string.Format(LOG_FORMAT_EVENT, eventName, log);
			// The event is sent before the log is printed or cleared. If SendEvent throws, the log
			// keeps this event's text, and the next event's lines are appended after it.
			BackOffice.SendEvent(eventName, cep);

			if (LogEnable)
			{
				UnityEngine.Debug.Log(log);

				// This line runs only when this class's LogEnable is true, so with logging off
				// BackOffice.LogEnable is left as it was.
				BackOffice.LogEnable = false;
			}
			// Cleared so the next event's log starts empty.
			log = string.Empty;
		}

		/// <summary>
		/// Unity calls Awake when the component is created. ResourceManager's analytics settings,
		/// including dorneroSettings, must be loadable by then.
		/// </summary>
		private void Awake()
		{
			// Logging starts from the analytics settings here. The LogEnable setter can change it
			// later.
			LogEnable = ResourceManager.GetAnalyticsSettings().dorneroSettings.LogEnable;
		}

		#endregion

		#region IAnalyticsSystem implementation

		/// <summary>
		/// Sends a parameterless event through the one-argument CustomEvent, so the log shows only
		/// the event name.
		/// </summary>
		public void AccountEntered(string userID, bool isFB)
		{
			CustomEvent("Accout Entered");
		}

		public void AppOpen()
		{
			// Production builds and all other builds report under different app keys, so their
			// data stays apart.
			if (ResourceManager.GetGeneralSettings().IsProductionBuild())
			{
				BackOffice.AppOpen(PRODUCTION_APP_KEY);
			}
			else
			{
				BackOffice.AppOpen(DEVELOP_APP_KEY);
			}
		}

		/// <summary>
		/// Sets a BackOffice property directly. No event is sent and nothing is logged.
		/// </summary>
		public void SetPushToken(string token)
		{
			BackOffice.PushToken = token;
		}

		/// <summary>
		/// Like SetPushToken, this only assigns a BackOffice property. The id is attached by the
		/// SDK and is not sent as an event parameter.
		/// </summary>
		public void SetUserID(string userId)
		{
			BackOffice.GameUserId = userId;
		}

		public void LevelAttempts(TrackLevelData data)
		{
			// The CustomParams is local to this call. Only the log string is shared between
			// events, so the AddParam calls here and the final CustomEvent must not be interleaved
			// with another event.
			var cep = new CustomParams();

			AddParam(cep, "bundle_ver", data.bundleVersion);
			AddParam(cep, "level_ver", data.levelVersion);
			AddParam(cep, "abgroup", data.ABGroupName);
			// Bools are sent as 1 or 0 because AddParam has no bool overload.
			AddParam(cep, "is_tutorial", data.isTutorial ? 1 : 0);
			AddParam(cep, "type", data.type.ToString());
			AddParam(cep, "type_id", data.key);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "steps_lim", data.movesTotal);

			// Goals are numbered from 1: goals[0] becomes goal_1 and tiles_rec_1.
			for (int i = 0; i < data.goals.Count; i++)
			{
				AddParam(cep, "goal_" + (i + 1), data.goals[i].Need);
				AddParam(cep, "tiles_rec_" + (i + 1), data.goals[i].Collected);
			}

			AddParam(cep, "x_booster", data.x_booster_count);
			// The cast to double selects the double overload, so the value is stored with
			// PutDouble.
			AddParam(cep, "x_booster_speed", (double)data.x_booster_speed);
			AddParam(cep, "completed", data.completed ? 1 : 0);
			AddParam(cep, "adsteps", data.stepPurchases);
			// Moves left at the end. Example: 20 total + 5 added - 22 spent = 3.
			AddParam(cep, "unused_steps", data.movesTotal + data.movesAdded - data.movesSpent);
			AddParam(cep, "gold_value", data.goldValue);
			AddParam(cep, "level_deposits", data.depositsCount);
			AddParam(cep, "coins_spent", data.coinsSpent);

			// Only the currency with key 1 is reported, as curr2_received; other keys are ignored.
			// This follows the key + 1 naming used by the other events.
			foreach (KeyValuePair<int, int> received in data.currencyReceived)
			{
				if (received.Key == 1)
				{
					AddParam(cep, "curr2_received", received.Value);
				}
			}

			AddParam(cep, "new_depositor", data.newDepositor ? 1 : 0);
			AddParam(cep, "is_depositor", data.isDepositor ? 1 : 0);
			// Cast to double for the same reason as x_booster_speed.
			AddParam(cep, "gross", (double)data.gross);

			// Hammer is the only booster counted as used on the level. Every other booster type
			// adds to the before-level count.
			int boostsOnLvl = 0; //boosters used on level
			int boostsBeforeLvl = 0; //boosters used before level
			foreach (KeyValuePair<BoosterType, int> kvp in data.boosterUsed)
			{
				// The key is "booster_" followed by the id from AnalyticsConstants.GetBoosterId.
				// The same id also feeds the on-level and before-level totals below.
				AddParam(cep, "booster_" + AnalyticsConstants.GetBoosterId(kvp.Key), kvp.Value);
				if (kvp.Key == BoosterType.Hammer)
				{
					boostsOnLvl += kvp.Value;
				}
				else
				{
					boostsBeforeLvl += kvp.Value;
				}
			}
			AddParam(cep, "boosts_onlvl", boostsOnLvl);
			AddParam(cep, "boosts_beforelvl", boostsBeforeLvl);

			foreach (KeyValuePair<BoosterType, int> kvp in data.boosterBought)
			{
				// Unlike the used-booster keys, these keys have no underscore before the id. This
				// matches the "booster_add5" key sent below.
				AddParam(cep, "booster_add" + AnalyticsConstants.GetBoosterId(kvp.Key), kvp.Value);
			}

			// Reported from separate flags rather than from the boosterUsed and boosterBought
			// collections.
			AddParam(cep, "booster_5", data.noobBoosterUsed ? 1 : 0);
			AddParam(cep, "booster_add5", data.noobBoosterBought ? 1 : 0);

			CustomEvent("level_attempts2", cep);
		}

		public void LevelSetup(TrackLevelData data)
		{
			var cep = new CustomParams();

			foreach (KeyValuePair<int, int> kvp in data.tilesRatio)
			{
				// The key contains the tile key, e.g. key 3 gives "ratio3".
				AddParam(cep, "ratio" + (int)kvp.Key, kvp.Value);
			}

			// steps_lim is sent after the ratio entries and before the shared level fields. The
			// order only affects the log text, not the parameters.
			AddParam(cep, "steps_lim", data.movesTotal);

			AddParam(cep, "bundle_ver", data.bundleVersion);
			AddParam(cep, "level_ver", data.levelVersion);
			AddParam(cep, "abgroup", data.ABGroupName);
			AddParam(cep, "is_tutorial", data.isTutorial ? 1 : 0);
			AddParam(cep, "type", data.type.ToString());
			AddParam(cep, "type_id", data.key);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "x_booster_speed", (double)data.x_booster_speed);

			CustomEvent("level_setup", cep);
		}

		/// <summary>
		/// The first seven parameters repeat the level fields from LevelSetup. After them come the
		/// group ids, scores and rankings for each of the _d, _w and _m suffixes.
		/// </summary>
		public void Tournament(TrackTournamentData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "bundle_ver", data.bundleVersion);
			AddParam(cep, "level_ver", data.levelVersion);
			AddParam(cep, "abgroup", data.ABGroupName);
			AddParam(cep, "is_tutorial", data.isTutorial ? 1 : 0);
			AddParam(cep, "type", data.type.ToString());
			AddParam(cep, "type_id", data.key);
			AddParam(cep, "level_id", data.levelId);

			AddParam(cep, "group_id_d", data.group_id_d);
			AddParam(cep, "group_id_w", data.group_id_w);
			AddParam(cep, "group_id_m", data.group_id_m);
			AddParam(cep, "score_rec", data.score_rec);
			AddParam(cep, "score_d", data.score_d);
			AddParam(cep, "score_w", data.score_w);
			AddParam(cep, "score_m", data.score_m);
			AddParam(cep, "ranking_d", data.ranking_d);
			AddParam(cep, "ranking_w", data.ranking_w);
			AddParam(cep, "ranking_m", data.ranking_m);

			AddParam(cep, "is_depositor", data.isDepositor ? 1 : 0);

			CustomEvent("tournament_score", cep);
		}

		public void TournamentResults(TrackTournamentData data)
		{
			var cep = new CustomParams();

			// Identifies the level by level_id and level_mat_id, not by the bundle and version
			// fields used in Tournament. It adds finish flags, winner ranks and reward ids for
			// each suffix.
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			AddParam(cep, "tour_fin_d", data.tour_fin_d ? 1 : 0);
			AddParam(cep, "tour_fin_w", data.tour_fin_w ? 1 : 0);
			AddParam(cep, "tour_fin_m", data.tour_fin_m ? 1 : 0);

			AddParam(cep, "group_id_d", data.group_id_d);
			AddParam(cep, "group_id_w", data.group_id_w);
			AddParam(cep, "group_id_m", data.group_id_m);
			AddParam(cep, "score_d", data.score_d);
			AddParam(cep, "score_w", data.score_w);
			AddParam(cep, "score_m", data.score_m);
			AddParam(cep, "ranking_d", data.ranking_d);
			AddParam(cep, "ranking_w", data.ranking_w);
			AddParam(cep, "ranking_m", data.ranking_m);
			// A rank is kept only when it is 10 or less, otherwise 0 is sent. Example: rank 7
			// sends 7, rank 12 sends 0.
			AddParam(cep, "winner_d_rank", data.ranking_d <= 10 ? data.ranking_d : 0);
			// The weekly and monthly ranks use the same cutoff. A rank of exactly 10 is kept, and
			// a rank of 0 or below passes through unchanged.
			AddParam(cep, "winner_w_rank", data.ranking_w <= 10 ? data.ranking_w : 0);
			AddParam(cep, "winner_m_rank", data.ranking_m <= 10 ? data.ranking_m : 0);

			AddParam(cep, "reward_id_d", data.reward_id_d);
			AddParam(cep, "reward_id_w", data.reward_id_w);
			AddParam(cep, "reward_id_m", data.reward_id_m);
			AddParam(cep, "is_depositor", data.isDepositor ? 1 : 0);

			CustomEvent("tournament_results", cep);
		}

		public void TournamentClickOn(TrackTournamentData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			AddParam(cep, "tour_leaderb", data.tour_leaderb ? 1 : 0);
			AddParam(cep, "hint", data.hint ? 1 : 0);

			CustomEvent("tournament_clickon", cep);
		}

		/// <summary>
		/// Sends the same event name and key as TutorialSequence. Here the step id goes through
		/// PutInt, while TutorialSequence uses PutString, so tutor_seq can carry either type.
		/// </summary>
		public void TournamentTutorSeq(int tutorialStepId)
		{
			var cep = new CustomParams();

			AddParam(cep, "tutorial_step_id", tutorialStepId);

			CustomEvent("tutor_seq", cep);
		}

		#region SoomlaBalance methods

		/// <summary>
		/// The amount comes from the argument, not from data. The remaining fields describe the
		/// item and the balance.
		/// </summary>
		public void CoinsSpent(int coinsSpent, TrackCoinsData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "item_id", data.itemId);
			AddParam(cep, "category_id", data.categoryId);
			AddParam(cep, "coins_spent", coinsSpent);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			AddParam(cep, "coins_balance", data.coinsBalance);

			CustomEvent("coins_spent", cep);
		}

		/// <summary>
		/// Mirrors CoinsSpent, with coins_received in place of coins_spent.
		/// </summary>
		public void CoinsReceived(int coinsReceived, TrackCoinsData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "item_id", data.itemId);
			AddParam(cep, "category_id", data.categoryId);
			AddParam(cep, "coins_received", coinsReceived);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			AddParam(cep, "coins_balance", data.coinsBalance);

			CustomEvent("coins_received", cep);
		}

		public void TutorialSequence(string tutorialStepID)
		{
			var cep = new CustomParams();

			AddParam(cep, "tutorial_step_id", tutorialStepID);

			CustomEvent("tutor_seq", cep);
		}

		/// <summary>
		/// The price is cast to double and stored with PutDouble. The currency and booster balances
		/// before and after the purchase are each flattened into one parameter per key.
		/// </summary>
		public void BuyIAP(TrackBuyIAPData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "purchase_name", data.purchaseName);
			AddParam(cep, "price", (double)data.price);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			AddParam(cep, "source_type_id", data.sourceTypeId);
			AddParam(cep, "source_id", data.sourceId);

			foreach (KeyValuePair<int, int> kvp in data.preCurrencyBalance)
			{
				// Currency keys are shifted by one in parameter names: key 0 becomes pre_curr1.
				// The other currency loops use the same rule.
				AddParam(cep, "pre_curr" + (int)(kvp.Key + 1), kvp.Value);
			}

			foreach (KeyValuePair<int, int> kvp in data.postCurrencyBalance)
			{
				AddParam(cep, "post_curr" + (int)(kvp.Key + 1), kvp.Value);
			}

			foreach (KeyValuePair<BoosterType, int> kvp in data.preBoosterBalance)
			{
				// Booster keys join the prefix and the GetBoosterId value with no separator, for
				// example "pre_boost" followed by the id.
				AddParam(cep, "pre_boost" + AnalyticsConstants.GetBoosterId(kvp.Key), kvp.Value);
			}

			foreach (KeyValuePair<BoosterType, int> kvp in data.postBoosterBalance)
			{
				AddParam(cep, "post_boost" + AnalyticsConstants.GetBoosterId(kvp.Key), kvp.Value);
			}

			AddParam(cep, "friends", data.friendsCount);
			AddParam(cep, "new_depositor", data.newDepositor ? 1 : 0);

			CustomEvent("BuyIAP", cep);
		}

		#endregion

		/// <summary>
		/// Goes through BackOffice.Purchase instead of a custom event, so nothing is added to the
		/// log.
		/// </summary>
		public void Purchase(float amount, string currency, string productId, string transactionId)
		{
			BackOffice.Purchase(amount, currency, productId);
		}

		/// <summary>
		/// Four int-or-string fields are sent as they are. Which AddParam overload is used depends
		/// on each field's declared type.
		/// </summary>
		public void Location(TrackLocationData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "location_id", data.locationId);
			AddParam(cep, "action_id", data.actionId);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);

			CustomEvent("location", cep);
		}

		/// <summary>
		/// The currency loops put curr_spent keys before level_id and curr_bal keys after it. Keys
		/// shift by one as described in BuyIAP, so key 0 becomes curr_spent1 and curr_bal1.
		/// </summary>
		public void Quest(TrackQuestData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "task_id", data.taskId);
			AddParam(cep, "task_type", data.taskType);
			AddParam(cep, "task_action_id", data.taskActionId);

			foreach (KeyValuePair<int, int> kvp in data.currencySpent)
			{
				AddParam(cep, "curr_spent" + (int)(kvp.Key + 1), kvp.Value);
			}

			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);

			foreach (KeyValuePair<int, int> kvp in data.currencyBalance)
			{
				AddParam(cep, "curr_bal" + (int)(kvp.Key + 1), kvp.Value);
			}

			AddParam(cep, "location_unlocked", data.locationUnlocked ? 1 : 0);

			CustomEvent("event_quest", cep);
		}

		/// <summary>
		/// ConnectToFacebook and DisconnectFacebook send the same two parameters under different
		/// event names.
		/// </summary>
		public void ConnectToFacebook(int levelId, int levelMatId)
		{
			var cep = new CustomParams();

			AddParam(cep, "level_id", levelId);
			AddParam(cep, "level_mat_id", levelMatId);

			CustomEvent("Connect_to_Facebook", cep);
		}

		public void DisconnectFacebook(int levelId, int levelMatId)
		{
			var cep = new CustomParams();

			AddParam(cep, "level_id", levelId);
			AddParam(cep, "level_mat_id", levelMatId);

			CustomEvent("fb_disconnect", cep);
		}

		public void RateApp(TrackRateAppData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "screen_source", data.screenSource);
			AddParam(cep, "trig_by", data.triggeredBy);
			AddParam(cep, "level_id", data.levelId);

			CustomEvent("rate_app", cep);
		}

		/// <summary>
		/// Bools end and isDepositor become 1 or 0. The reward count is sent under the shorter key
		/// "reward".
		/// </summary>
		public void Ad(TrackAdData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "target", data.target);
			AddParam(cep, "end", data.end ? 1 : 0);
			AddParam(cep, "reward_type", data.rewardType);
			AddParam(cep, "reward", data.rewardCount);
			AddParam(cep, "source_type_id", data.sourceTypeId);
			AddParam(cep, "is_depositor", data.isDepositor ? 1 : 0);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);

			CustomEvent("ad", cep);
		}

		/// <summary>
		/// Only currencySpent is flattened here. No balance or level fields are added.
		/// </summary>
		public void Business(TrackBusinessData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "business_id", data.businessId);
			AddParam(cep, "action_id", data.actionId);
			AddParam(cep, "business_level", data.level);

			foreach (KeyValuePair<int, int> kvp in data.currencySpent)
			{
				AddParam(cep, "curr_spent" + (int)(kvp.Key + 1), kvp.Value);
			}

			CustomEvent("business", cep);
		}

		public void Shop(TrackShopData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "item_id", data.itemId);
			AddParam(cep, "spent", data.spentCount);
			// curr_type is sent as the ToString() text of currencyType, so the string overload is
			// used.
			AddParam(cep, "curr_type", data.currencyType.ToString());
			AddParam(cep, "category_id", data.categoryId);

			CustomEvent("shop", cep);
		}

		public void Training(TrackTrainingData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "training_id", data.trainingId);
			AddParam(cep, "action_id", data.actionId);

			CustomEvent("training", cep);
		}

		public void Share(TrackShareData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "type", data.type);
			AddParam(cep, "screen_source", data.screenSource);
			AddParam(cep, "trig_by", data.triggeredBy);

			CustomEvent("share", cep);
		}

		/// <summary>
		/// Old and new values are sent both raw and as comparison labels. Currency keys become
		/// currencyN_last and currencyN_new, using the key + 1 rule.
		/// </summary>
		public void Unsync(TrackUnsyncData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "level_id_last", data.levelIdOld);
			AddParam(cep, "level_id_new", data.levelIdNew);
			AddParam(cep, "level_mat_id_last", data.levelMatIdOld);
			AddParam(cep, "level_mat_id_new", data.levelMatIdNew);

			foreach (KeyValuePair<int, int> kvp in data.currencyOld)
			{
				AddParam(cep, "currency" + (int)(kvp.Key + 1) + "_last", kvp.Value);
			}

			foreach (KeyValuePair<int, int> kvp in data.currencyNew)
			{
				AddParam(cep, "currency" + (int)(kvp.Key + 1) + "_new", kvp.Value);
			}

			// Both currency collections must have an entry for key 1, the currency reported as
			// currency2.
			int currencyOld = data.currencyOld[1];
			int currencyNew = data.currencyNew[1];
			int levelIdOld = data.levelIdOld;
			int levelIdNew = data.levelIdNew;

			// "higher" means the new value is above the last one, "less" means it is below, and
			// "equal" means no change. Example: last 100, new 150 gives "higher".
			AddParam(cep, "unsync_coins", currencyOld != currencyNew ? currencyOld <= currencyNew ? "higher" : "less" : "equal");
			// Level ids use the same comparison rule. Example: last 40, new 38 gives "less".
			AddParam(cep, "unsync_level_main", levelIdOld != levelIdNew ? levelIdOld <= levelIdNew ? "higher" : "less" : "equal");

			AddParam(cep, "is_depositor", data.isDepositor ? 1 : 0);

			CustomEvent("unsync", cep);
		}

		/// <summary>
		/// Sends the same fields as SendLives, plus lives_balance taken from the argument.
		/// </summary>
		public void AskLives(int livesBalance, TrackFBLivesData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);

			foreach (KeyValuePair<int, int> kvp in data.currency)
			{
				AddParam(cep, "currency" + (int)(kvp.Key + 1), kvp.Value);
			}

			AddParam(cep, "is_depositor", data.isDepositor ? 1 : 0);
			AddParam(cep, "selected", data.selectedFriendsCount);
			AddParam(cep, "friends", data.totalFriendsCount);
			AddParam(cep, "lives_balance", livesBalance);

			CustomEvent("ask_lives", cep);
		}

		public void SendLives(TrackFBLivesData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);

			foreach (KeyValuePair<int, int> kvp in data.currency)
			{
				AddParam(cep, "currency" + (int)(kvp.Key + 1), kvp.Value);
			}

			AddParam(cep, "is_depositor", data.isDepositor ? 1 : 0);
			AddParam(cep, "selected", data.selectedFriendsCount);
			AddParam(cep, "friends", data.totalFriendsCount);

			CustomEvent("send_lives", cep);
		}

		/// <summary>
		/// Currency keys use the key + 1 rule, but booster keys use the enum's name, as the loop
		/// below explains.
		/// </summary>
		public void Balance(TrackBalanceData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);

			foreach (KeyValuePair<int, int> kvp in data.currency)
			{
				AddParam(cep, "currency" + (int)(kvp.Key + 1), kvp.Value);
			}

			foreach (KeyValuePair<BoosterType, int> kvp in data.booster)
			{
				// Here the key uses the enum's name, e.g. "booster_Hammer". Other events use the
				// id from AnalyticsConstants.GetBoosterId instead.
				AddParam(cep, "booster_" + kvp.Key, kvp.Value);
			}

			AddParam(cep, "friends", data.totalFriendsCount);
			AddParam(cep, "is_depositor", data.isDepositor ? 1 : 0);

			CustomEvent("balance", cep);
		}

		/// <summary>
		/// The three bundle events share build_version, environment and major_bundle_version. Start
		/// adds start_time and system_language, End also adds duration and end_time, and TryAgain
		/// adds nothing more.
		/// </summary>
		public void StartBundlesLoading(TrackBundlesData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "build_version", data.buildVersion);
			AddParam(cep, "environment", data.environment);
			AddParam(cep, "major_bundle_version", data.majorBundleVersion);
			AddParam(cep, "start_time", data.startTime);
			AddParam(cep, "system_language", data.systemLanguage);

			CustomEvent("StartBundlesLoading", cep);
		}

		public void EndBundlesLoading(TrackBundlesData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "build_version", data.buildVersion);
			AddParam(cep, "duration", data.duration);
			AddParam(cep, "end_time", data.endTime);
			AddParam(cep, "environment", data.environment);
			AddParam(cep, "major_bundle_version", data.majorBundleVersion);
			AddParam(cep, "start_time", data.startTime);
			AddParam(cep, "system_language", data.systemLanguage);

			CustomEvent("EndBundlesLoading", cep);
		}

		public void TryAgainBundlesLoading(TrackBundlesData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "build_version", data.buildVersion);
			AddParam(cep, "environment", data.environment);
			AddParam(cep, "major_bundle_version", data.majorBundleVersion);

			CustomEvent("TryAgainBundlesLoading", cep);
		}

		/// <summary>
		/// All six fields come from data and go through whichever AddParam overload matches their
		/// declared types.
		/// </summary>
		public void Reward(TrackRewardData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "reward_id", data.rewardId);
			AddParam(cep, "category_id", data.categoryId);
			AddParam(cep, "source_type_id", data.sourceTypeId);
			AddParam(cep, "amount", data.amount);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);

			CustomEvent("reward", cep);
		}

		/// <summary>
		/// Currency keys follow the key + 1 rule. lives_balance here comes from data, whereas
		/// AskLives takes it from an argument.
		/// </summary>
		public void Invite(TrackInviteData data)
		{
			var cep = new CustomParams();

			AddParam(cep, "selected", data.selectedFriendsCount);
			AddParam(cep, "screen_source", data.screenSource);
			AddParam(cep, "trig_by", data.triggeredBy);

			foreach (KeyValuePair<int, int> kvp in data.currency)
			{
				AddParam(cep, "currency" + (int)(kvp.Key + 1), kvp.Value);
			}

			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "lives_balance", data.livesBalance);
			AddParam(cep, "is_depositor", data.isDepositor ? 1 : 0);

			CustomEvent("invite", cep);
		}

		/// <summary>
		/// Both bools are sent as 1 or 0.
		/// </summary>
		public void PushPopup(bool accepted, int levelId, bool isDepositor)
		{
			var cep = new CustomParams();

			AddParam(cep, "accept", accepted ? 1 : 0);
			AddParam(cep, "level_id", levelId);
			AddParam(cep, "is_depositor", isDepositor ? 1 : 0);

			CustomEvent("push_popup", cep);
		}

		/// <summary>
		/// The times and the duration are taken as given and sent as ints. Nothing here checks that
		/// duration equals endTime minus startTime.
		/// </summary>
		public void Session(int startTime, int endTime, int duration)
		{
			var cep = new CustomParams();

			AddParam(cep, "start_time", startTime);
			AddParam(cep, "end_time", endTime);
			AddParam(cep, "duration", duration);

			CustomEvent("session", cep);
		}

		/// <summary>
		/// Sends the bonus day together with the level fields, all taken from data.
		/// </summary>
		public void DailyBonus(TrackDailyBonus data)
		{
			var cep = new CustomParams();

			AddParam(cep, "day", data.day);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);

			CustomEvent("daily_bonus", cep);
		}

		#endregion
	}
}
