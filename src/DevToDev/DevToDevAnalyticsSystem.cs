/*
 * Turns the game's tracking calls into named custom events sent through the Analytics class. Each
 * public method fills a new CustomEventParams with fixed keys and sends it. Every parameter goes
 * through a private AddParam overload, which adds it to the event and also appends a "key:value"
 * line to the shared log string. The CustomEvent helpers then wrap that text with the event name,
 * send the event, print it with Debug.Log when LogEnable is set, and empty the buffer. The buffer
 * is a single field, so all AddParam calls for one event must finish before its CustomEvent call
 * and before another event is started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DevToDev
{
	public class DevToDevAnalyticsSystem : MonoSingleton<DevToDevAnalyticsSystem>, IAnalyticsSystem
	{
		/// <summary>
		/// Formats one parameter line of the debug log; key "level_id" with value 12 gives
		/// "level_id:12" followed by a newline.
		/// </summary>
		private const string LOG_FORMAT_PARAM = "{0}:{1}\n";
		/// <summary>
		/// Puts the collected parameter lines under the event name, so a coins_spent event prints
		/// "[DevToDev]: coins_spent:" followed by its lines.
		/// </summary>
		private const string LOG_FORMAT_EVENT = "[DevToDev]: {0}:\n{1}";

		/// <summary>
		/// Set from the settings asset in Awake. It only controls the Debug.Log output; events are
		/// sent either way.
		/// </summary>
		private bool logEnable;
		public bool LogEnable { get { return logEnable; } set { logEnable = value; } }

		/// <summary>
		/// Parameter text gathered between AddParam calls and the next CustomEvent call, which uses
		/// it and then resets it to empty.
		/// </summary>
		private string log = string.Empty;

		/// <summary>
		/// Adds the pair to the event and appends its log line; the long, double and string
		/// overloads below do the same for their types.
		/// </summary>
		private void AddParam(CustomEventParams cep, string key, int value)
		{
			cep.AddParam(key, value);
			log += string.Format(LOG_FORMAT_PARAM, key, value);
		}

		private void AddParam(CustomEventParams cep, string key, long value)
		{
			cep.AddParam(key, value);
			log += string.Format(LOG_FORMAT_PARAM, key, value);
		}

		private void AddParam(CustomEventParams cep, string key, double value)
		{
			cep.AddParam(key, value);
			log += string.Format(LOG_FORMAT_PARAM, key, value);
		}

		private void AddParam(CustomEventParams cep, string key, string value)
		{
			cep.AddParam(key, value);
			// Null or empty strings appear as "none" only in the log text; the event itself gets
			// the value unchanged.
			log += string.Format(LOG_FORMAT_PARAM, key, (!string.IsNullOrEmpty(value)) ? value : "none");
		}

		/// <summary>
		/// Sends an event with no parameters. It overwrites the buffer with the bare name, so lines
		/// added by earlier AddParam calls are dropped, not logged.
		/// </summary>
		private void CustomEvent(string eventName)
		{
			log = eventName;
			Analytics.CustomEvent(eventName);
			if (LogEnable)
				Debug.Log(log);
			log = string.Empty;
		}

		private void CustomEvent(string eventName, CustomEventParams cep)
		{
			// The format is applied to the buffer before sending, so the printed text lists
			// exactly the parameters added since the last event.
			log = string.Format(LOG_FORMAT_EVENT, eventName, log);
			Analytics.CustomEvent(eventName, cep);
			if (LogEnable)
				Debug.Log(log);
			log = string.Empty;
		}

		void Awake()
		{
			// Reads the logging switch once when the component wakes; later changes go through the
			// LogEnable property.
			LogEnable = ResourceManager.GetAnalyticsSettings().devToDevSettings.LogEnable;
		}


		public void AccountEntered(string userID, bool isFB)
		{
			CustomEvent("Accout Entered");
		}

		public void AppOpen()
		{
			// Starts a session on the Analytics class instead of sending a custom event.
			Analytics.StartSession();
		}

		public void SetPushToken(string token)
		{
		}

		public void SetUserID(string userId)
		{
		    // Assigns the id directly to the UserId property; no event is sent.
		    Analytics.UserId = userId;
		}

		/// <summary>
		/// Builds the "level_attempts2" event from one level attempt. It mixes fixed fields,
		/// per-goal pairs and per-booster counters, so the number of keys depends on the goals and
		/// boosters recorded in data.
		/// </summary>
		public void LevelAttempts(TrackLevelData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "bundle_ver", data.bundleVersion);
			AddParam(cep, "level_ver", data.levelVersion);
			AddParam(cep, "abgroup", data.ABGroupName);
			AddParam(cep, "is_tutorial", (data.isTutorial ? 1 : 0));
			AddParam(cep, "type", data.type.ToString());
			AddParam(cep, "type_id", data.key);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "steps_lim", data.movesTotal);
			// Goal keys are numbered from 1: two goals give goal_1, tiles_rec_1, goal_2,
			// tiles_rec_2.
			for (int i = 0; i < data.goals.Count; ++i)
			{
				AddParam(cep, string.Format("goal_{0}", i + 1), data.goals[i].Need);
				AddParam(cep, string.Format("tiles_rec_{0}", i + 1), data.goals[i].Collected);
			}
			AddParam(cep, "x_booster", data.x_booster_count);
			// The cast selects the double overload of AddParam; gross and price are cast the same
			// way.
			AddParam(cep, "x_booster_speed", (double)data.x_booster_speed);
			AddParam(cep, "completed", (data.completed ? 1 : 0));
			AddParam(cep, "adsteps", data.stepPurchases);
			// Derived count of moves left: 20 allowed plus 5 added minus 22 spent reports 3.
			AddParam(cep, "unused_steps", data.movesTotal + data.movesAdded - data.movesSpent);
			AddParam(cep, "gold_value", data.goldValue);
			AddParam(cep, "level_deposits", data.depositsCount);
			AddParam(cep, "coins_spent", data.coinsSpent);

			// Only the currency with key 1 is reported, as curr2_received, which follows the
			// key-plus-one naming used for currency keys elsewhere in this class; other keys are
			// skipped.
			foreach (KeyValuePair<int, int> currency in data.currencyReceived)
			{
				if (currency.Key == 1) {
					AddParam(cep, string.Format("curr2_received"), currency.Value);
				}
			}

			AddParam(cep, "new_depositor", (data.newDepositor ? 1 : 0));
			AddParam(cep, "is_depositor", (data.isDepositor ? 1 : 0));
			AddParam(cep, "gross", (double)data.gross);

			int preBoostCount = 0;
			int onLvlBoostCount = 0;
			// Each booster type adds its own booster_<id> count, and its amount also goes into one
			// of two totals. Hammer counts as used on the level, and every other type counts as
			// used before it. For example, Hammer 2 and one other type 1 give boosts_onlvl 2 and
			// boosts_beforelvl 1.
			foreach(KeyValuePair<BoosterType, int> booster in data.boosterUsed)
			{
				AddParam(cep, string.Format("booster_{0}", AnalyticsConstants.GetBoosterId(booster.Key)), booster.Value);
				if (booster.Key == BoosterType.Hammer)
				{
					onLvlBoostCount += booster.Value;
				}
				else
				{
					preBoostCount += booster.Value;
				}
			}
			AddParam(cep, "boosts_onlvl", onLvlBoostCount);
			AddParam(cep, "boosts_beforelvl", preBoostCount);

			// Bought boosters use the booster_add prefix with the same id mapping as the used
			// counters above.
			foreach (KeyValuePair<BoosterType, int> booster in data.boosterBought)
			{
				AddParam(cep, string.Format("booster_add{0}", AnalyticsConstants.GetBoosterId(booster.Key)), booster.Value);
			}

			// The noob booster is sent under the fixed id 5, as 1 or 0 flags rather than counts.
			AddParam(cep, string.Format("booster_{0}", 5),(data.noobBoosterUsed ? 1 : 0));
			AddParam(cep, string.Format("booster_add{0}", 5),(data.noobBoosterBought ? 1 : 0));

			CustomEvent("level_attempts2", cep);
		}

		/// <summary>
		/// Sends "level_setup". It first adds the level's tile ratios, one ratio&lt;key&gt; per
		/// dictionary entry, then the same level identity fields as LevelAttempts.
		/// </summary>
		public void LevelSetup(TrackLevelData data)
		{
			CustomEventParams cep = new CustomEventParams();
			foreach(KeyValuePair<int, int> ratio in data.tilesRatio)
			{
				AddParam(cep, string.Format("ratio{0}", ratio.Key), ratio.Value);
			}
			AddParam(cep, "steps_lim", data.movesTotal);
			AddParam(cep, "bundle_ver", data.bundleVersion);
			AddParam(cep, "level_ver", data.levelVersion);
			AddParam(cep, "abgroup", data.ABGroupName);
			AddParam(cep, "is_tutorial", (data.isTutorial ? 1 : 0));
			AddParam(cep, "type", data.type.ToString());
			AddParam(cep, "type_id", data.key);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "x_booster_speed", (double)data.x_booster_speed);
			CustomEvent("level_setup", cep);
		}

		/// <summary>
		/// Sends "tournament_score" with the level identity, the three group ids, the recorded
		/// score, and the score and ranking for each of the _d, _w and _m variants.
		/// </summary>
		public void Tournament(TrackTournamentData data)
		{
			//Tour:
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "bundle_ver", data.bundleVersion);
			AddParam(cep, "level_ver", data.levelVersion);
			AddParam(cep, "abgroup", data.ABGroupName);
			AddParam(cep, "is_tutorial", (data.isTutorial ? 1 : 0));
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
			AddParam(cep, "is_depositor", (data.isDepositor ? 1 : 0));
			CustomEvent("tournament_score", cep);
		}

		/// <summary>
		/// Sends "tournament_results" with finish flags, groups, scores, rankings, derived winner
		/// ranks and reward ids for the _d, _w and _m variants.
		/// </summary>
		public void TournamentResults(TrackTournamentData data)
		{
			//TourRes:
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "level_id", data.levelId);

			AddParam(cep, "tour_fin_d", (data.tour_fin_d ? 1 : 0));
			AddParam(cep, "tour_fin_w", (data.tour_fin_w ? 1 : 0));
			AddParam(cep, "tour_fin_m", (data.tour_fin_m ? 1 : 0));

			AddParam(cep, "group_id_d", data.group_id_d);
			AddParam(cep, "group_id_w", data.group_id_w);
			AddParam(cep, "group_id_m", data.group_id_m);

			AddParam(cep, "score_d", data.score_d);
			AddParam(cep, "score_w", data.score_w);
			AddParam(cep, "score_m", data.score_m);

			AddParam(cep, "ranking_d", data.ranking_d);
			AddParam(cep, "ranking_w", data.ranking_w);
			AddParam(cep, "ranking_m", data.ranking_m);

			// A winner rank is the ranking itself when it is at most 10, and 0 otherwise: ranking
			// 7 gives 7, ranking 15 gives 0. Any ranking of 10 or below, including 0 or negatives,
			// passes through unchanged.
			AddParam(cep, "winner_d_rank", (data.ranking_d <= 10) ? data.ranking_d : 0);
			AddParam(cep, "winner_w_rank", (data.ranking_w <= 10) ? data.ranking_w : 0);
			AddParam(cep, "winner_m_rank", (data.ranking_m <= 10) ? data.ranking_m : 0);

			AddParam(cep, "reward_id_d", data.reward_id_d);
			AddParam(cep, "reward_id_w", data.reward_id_w);
			AddParam(cep, "reward_id_m", data.reward_id_m);
			AddParam(cep, "is_depositor", (data.isDepositor ? 1 : 0));

			CustomEvent("tournament_results", cep);
		}

		public void TournamentClickOn(TrackTournamentData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			AddParam(cep, "tour_leaderb", (data.tour_leaderb ? 1 : 0));
			AddParam(cep, "hint", (data.hint ? 1 : 0));
			CustomEvent("tournament_clickon", cep);
		}

		/// <summary>
		/// Uses the same "tutor_seq" event name as TutorialSequence; this one sends the step as an
		/// int, the other as a string.
		/// </summary>
		public void TournamentTutorSeq(int tutorialStepId)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "tutorial_step_id", tutorialStepId);
			CustomEvent("tutor_seq", cep);
		}

		/// <summary>
		/// The coin amount comes as a separate argument, while item, category, level and balance
		/// come from data. CoinsReceived follows the same pattern with coins_received.
		/// </summary>
		public void CoinsSpent(int coinsSpent, TrackCoinsData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "item_id", data.itemId);
			AddParam(cep, "category_id", data.categoryId);
			AddParam(cep, "coins_spent", coinsSpent);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			AddParam(cep, "coins_balance", data.coinsBalance);
			CustomEvent("coins_spent", cep);
		}

		public void CoinsReceived(int coinsReceived, TrackCoinsData data)
		{
			CustomEventParams cep = new CustomEventParams();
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
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "tutorial_step_id", tutorialStepID);
			CustomEvent("tutor_seq", cep);
		}

		/// <summary>
		/// Sends "BuyIAP" with the purchase details plus currency and booster balances from before
		/// and after the purchase.
		/// </summary>
		public void BuyIAP(TrackBuyIAPData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "purchase_name", data.purchaseName);
			AddParam(cep, "price", (double)data.price);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			AddParam(cep, "source_type_id", data.sourceTypeId);
			AddParam(cep, "source_id", data.sourceId);

			// Currency keys are shifted by one in the parameter name, so key 0 becomes pre_curr1
			// and key 1 becomes pre_curr2; each dictionary entry adds one parameter.
			foreach (KeyValuePair<int, int> preCurrencyBalance in data.preCurrencyBalance)
			{
				AddParam(cep, string.Format("pre_curr{0}", preCurrencyBalance.Key + 1), preCurrencyBalance.Value);
			}
			foreach (KeyValuePair<int, int> postCurrencyBalance in data.postCurrencyBalance)
			{
				AddParam(cep, string.Format("post_curr{0}", postCurrencyBalance.Key + 1), postCurrencyBalance.Value);
			}

			// Booster balances are named through AnalyticsConstants.GetBoosterId, as in
			// LevelAttempts.
			foreach (KeyValuePair<BoosterType, int> b in data.preBoosterBalance)
			{
				AddParam(cep, string.Format("pre_boost{0}", AnalyticsConstants.GetBoosterId(b.Key)), b.Value);
			}
			foreach (KeyValuePair<BoosterType, int> b in data.postBoosterBalance)
			{
				AddParam(cep, string.Format("post_boost{0}", AnalyticsConstants.GetBoosterId(b.Key)), b.Value);
			}
			AddParam(cep, "friends", data.friendsCount);
			AddParam(cep, "new_depositor", (data.newDepositor ? 1 : 0));

			CustomEvent("BuyIAP", cep);
		}

		/// <summary>
		/// Reports a real payment through RealPayment with the transaction id, amount and product
		/// id, not as a custom event.
		/// </summary>
		public void Purchase(float amount, string currency, string productId, string transactionId)
		{
			Analytics.RealPayment(transactionId, amount, productId, "USD");
		}

		public void Location(TrackLocationData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "location_id", data.locationId);
			AddParam(cep, "action_id", data.actionId);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			CustomEvent("location", cep);
		}

		/// <summary>
		/// Sends "event_quest". Spent currencies and balances use the same key-plus-one naming, as
		/// curr_spent&lt;n&gt; and curr_bal&lt;n&gt;.
		/// </summary>
		public void Quest(TrackQuestData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "task_id", data.taskId);
			AddParam(cep, "task_type", data.taskType);
			AddParam(cep, "task_action_id", data.taskActionId);
			foreach (KeyValuePair<int, int> currencySpent in data.currencySpent)
			{
				AddParam(cep, string.Format("curr_spent{0}", currencySpent.Key + 1), currencySpent.Value);
			}

			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			foreach (KeyValuePair<int, int> preCurrencyBalance in data.currencyBalance)
			{
				AddParam(cep, string.Format("curr_bal{0}", preCurrencyBalance.Key + 1), preCurrencyBalance.Value);
			}

			AddParam(cep, "location_unlocked", data.locationUnlocked ? 1 : 0);
			CustomEvent("event_quest", cep);
		}

		public void ConnectToFacebook(int levelId, int levelMatId)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "level_id", levelId);
			AddParam(cep, "level_mat_id", levelMatId);
			CustomEvent("Connect_to_Facebook", cep);
		}

		public void DisconnectFacebook(int levelId, int levelMatId)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "level_id", levelId);
			AddParam(cep, "level_mat_id", levelMatId);
			CustomEvent("fb_disconnect", cep);
		}

		public void RateApp(TrackRateAppData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "screen_source", data.screenSource);
			AddParam(cep, "trig_by", data.triggeredBy);
			AddParam(cep, "level_id", data.levelId);
			CustomEvent("rate_app", cep);
		}

		public void Ad(TrackAdData data)
		{
			CustomEventParams cep = new CustomEventParams();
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
		/// Sends "business" with the business id, action, level and one curr_spent&lt;n&gt; for
		/// each spent currency.
		/// </summary>
		public void Business(TrackBusinessData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "business_id", data.businessId);
			AddParam(cep, "action_id", data.actionId);
			AddParam(cep, "business_level", data.level);
			foreach (KeyValuePair<int, int> currencySpent in data.currencySpent)
			{
				AddParam(cep, string.Format("curr_spent{0}", currencySpent.Key + 1), currencySpent.Value);
			}

			CustomEvent("business", cep);
		}

		public void Shop(TrackShopData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "item_id", data.itemId);
			AddParam(cep, "spent", data.spentCount);
			// The currency type is sent as its ToString text rather than as a number.
			AddParam(cep, "curr_type", data.currencyType.ToString());
			AddParam(cep, "category_id", data.categoryId);
			CustomEvent("shop", cep);
		}

		public void Training(TrackTrainingData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "training_id", data.trainingId);
			AddParam(cep, "action_id", data.actionId);
			CustomEvent("training", cep);
		}

		public void Share(TrackShareData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "type", data.type);
			AddParam(cep, "screen_source", data.screenSource);
			AddParam(cep, "trig_by", data.triggeredBy);
			CustomEvent("share", cep);
		}

		/// <summary>
		/// Sends "unsync". It lists both the last and the new level ids and currency sets, and sums
		/// up the coin and main-level differences as text.
		/// </summary>
		public void Unsync(TrackUnsyncData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "level_id_last", data.levelIdOld);
			AddParam(cep, "level_id_new", data.levelIdNew);
			AddParam(cep, "level_mat_id_last", data.levelMatIdOld);
			AddParam(cep, "level_mat_id_new", data.levelMatIdNew);
			foreach (KeyValuePair<int, int> currency in data.currencyOld)
			{
				AddParam(cep, string.Format("currency{0}_last", currency.Key + 1), currency.Value);
			}
			foreach (KeyValuePair<int, int> currency in data.currencyNew)
			{
				AddParam(cep, string.Format("currency{0}_new", currency.Key + 1), currency.Value);
			}

			// Both dictionaries must contain key 1, the currency summed up here as coins.
			// Otherwise the indexer throws KeyNotFoundException before the event is sent, and the
			// lines already added stay in the log buffer for the next event.
			int currencyOld = data.currencyOld[1];
			int currencyNew = data.currencyNew[1];
			int levelIdOld = data.levelIdOld;
			int levelIdNew = data.levelIdNew;
			// Compares from old to new: 100 last and 150 new coins gives "higher", 150 and 100
			// gives "less", and equal values give "equal". The level comparison works the same
			// way.
			AddParam(cep, "unsync_coins", currencyOld < currencyNew? "higher" : (currencyOld > currencyNew? "less" : "equal"));
			AddParam(cep, "unsync_level_main", levelIdOld < levelIdNew? "higher" : (levelIdOld > levelIdNew? "less" : "equal"));

			AddParam(cep, "is_depositor", (data.isDepositor ? 1 : 0));
			CustomEvent("unsync", cep);
		}

		/// <summary>
		/// Sends "ask_lives". The lives balance comes from the argument, while friend counts and
		/// currencies come from data. SendLives sends the same fields except lives_balance.
		/// </summary>
		public void AskLives(int livesBalance, TrackFBLivesData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			foreach (KeyValuePair<int, int> curr in data.currency)
			{
				AddParam(cep, string.Format("currency{0}", curr.Key + 1), curr.Value);
			}

			AddParam(cep, "is_depositor", (data.isDepositor ? 1 : 0));
			AddParam(cep, "selected", data.selectedFriendsCount);
			AddParam(cep, "friends", data.totalFriendsCount);
			AddParam(cep, "lives_balance", livesBalance);
			CustomEvent("ask_lives", cep);
		}

		public void SendLives(TrackFBLivesData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			foreach (KeyValuePair<int, int> curr in data.currency)
			{
				AddParam(cep, string.Format("currency{0}", curr.Key + 1), curr.Value);
			}
			AddParam(cep, "is_depositor", (data.isDepositor ? 1 : 0));
			AddParam(cep, "selected", data.selectedFriendsCount);
			AddParam(cep, "friends", data.totalFriendsCount);
			CustomEvent("send_lives", cep);
		}

		public void Balance(TrackBalanceData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			foreach (KeyValuePair<int, int> curr in data.currency)
			{
				AddParam(cep, string.Format("currency{0}", curr.Key + 1), curr.Value);
			}

			// Here the key is the BoosterType's own string form, such as booster_Hammer, not the
			// id from GetBoosterId used in the other booster loops.
			foreach (KeyValuePair<BoosterType, int> boost in data.booster)
			{
				AddParam(cep, string.Format("booster_{0}", boost.Key), boost.Value);
			}
			AddParam(cep, "friends", data.totalFriendsCount);
			AddParam(cep, "is_depositor", (data.isDepositor ? 1 : 0));
			CustomEvent("balance", cep);
		}

		/// <summary>
		/// The three bundle-loading events all send build version, environment and major bundle
		/// version. The start event adds start time and language, the end event also adds duration
		/// and end time, and the retry event sends only the shared three.
		/// </summary>
		public void StartBundlesLoading(TrackBundlesData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "build_version", data.buildVersion);
			AddParam(cep, "environment", data.environment);
			AddParam(cep, "major_bundle_version", data.majorBundleVersion);
			AddParam(cep, "start_time", data.startTime);
			AddParam(cep, "system_language", data.systemLanguage);

			CustomEvent("StartBundlesLoading", cep);
		}

		public void EndBundlesLoading(TrackBundlesData data)
		{
			CustomEventParams cep = new CustomEventParams();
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
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "build_version", data.buildVersion);
			AddParam(cep, "environment", data.environment);
			AddParam(cep, "major_bundle_version", data.majorBundleVersion);

			CustomEvent("TryAgainBundlesLoading", cep);
		}

		/// <summary>
		/// Sends "reward" with the TrackRewardData fields unchanged.
		/// </summary>
		public void Reward(TrackRewardData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "reward_id", data.rewardId);
			AddParam(cep, "category_id", data.categoryId);
			AddParam(cep, "source_type_id", data.sourceTypeId);
			AddParam(cep, "amount", data.amount);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			CustomEvent("reward", cep);
		}

		public void Invite(TrackInviteData data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "selected", data.selectedFriendsCount);
			AddParam(cep, "screen_source", data.screenSource);
			AddParam(cep, "trig_by", data.triggeredBy);
			foreach (KeyValuePair<int, int> curr in data.currency)
			{
				AddParam(cep, string.Format("currency{0}", curr.Key + 1), curr.Value);
			}

			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "lives_balance", data.livesBalance);
			AddParam(cep, "is_depositor", (data.isDepositor ? 1 : 0));

			CustomEvent("invite", cep);
		}

		/// <summary>
		/// Accepted and depositor flags are sent as 1 or 0, because AddParam has no bool overload.
		/// </summary>
		public void PushPopup(bool accepted, int levelId, bool isDepositor)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "accept", accepted ? 1 : 0);
			AddParam(cep, "level_id", levelId);
			AddParam(cep, "is_depositor", isDepositor ? 1 : 0);
			CustomEvent("push_popup", cep);
		}

		/// <summary>
		/// Start, end and duration arrive as separate ints and are sent unchanged.
		/// </summary>
		public void Session(int startTime, int endTime, int duration)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "start_time", startTime);
			AddParam(cep, "end_time", endTime);
			AddParam(cep, "duration", duration);

			CustomEvent("session", cep);
		}

		/// <summary>
		/// Sends "daily_bonus" with the day and the level ids from data.
		/// </summary>
		public void DailyBonus(TrackDailyBonus data)
		{
			CustomEventParams cep = new CustomEventParams();
			AddParam(cep, "day", data.day);
			AddParam(cep, "level_id", data.levelId);
			AddParam(cep, "level_mat_id", data.levelMatId);
			CustomEvent("daily_bonus", cep);
		}
	}
}
