/*
 * Holds the exact event names, parameter keys, id numbers and product names used when reporting
 * game activity to analytics and a game server, plus static helpers that turn game objects into
 * those ids. Nearly every member is a compile-time constant, so its value is baked into the
 * compiled code that uses it. The helper methods map boosters, rewards, currencies, level types
 * and purchase-source strings onto the numbers declared here, and two of them read live balances
 * from GameController.Instance at call time. The only mutable state is a lookup dictionary that
 * GetSourceIDInt builds on its first call with a non-empty key and reuses afterwards.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Not declared static, but every member is a constant, a nested type or a static member, so
/// nothing here needs an instance.
/// </summary>
public class AnalyticsConstants
{
	/// <summary>
	/// None is pinned at -1, so the members after it count up from 0: Spend is 0, Transaction 1,
	/// Received 2 and Rewarded 3. Casting one of these to int gives its position, not any of the
	/// GS_PRODUCT_ACTION_* numbers declared further down.
	/// </summary>
	public enum ProductMovementAction
	{
		None = -1,
		Spend,
		Transaction,
		Received,
		Rewarded
	}

	/// <summary>
	/// Movement source type ids (movement_source_type_id) by name.
	/// </summary>
	public enum ProductMovementSource
	{
		/// <summary>
		/// Takes its number from the class constant GS_MOVEMENT_SOURCE_TYPE_LOCATION, so
		/// (int)ProductMovementSource.Location is 4 and follows any change to that constant.
		/// </summary>
		Location = GS_MOVEMENT_SOURCE_TYPE_LOCATION
	}

	/// <summary>
	/// Movement source ids (movement_source_id) by name.
	/// </summary>
	public static class ProductMovementSourceString
	{
		/// <summary>
		/// Same text as GS_MOVEMENT_SOURCE_ID_LOCATION and also as PARAM_LOCATION, both "Location".
		/// </summary>
		public const string Location = GS_MOVEMENT_SOURCE_ID_LOCATION;
	}

	/// <summary>
	/// Product action ids (product_action_id) of things the game itself gives or takes.
	/// </summary>
	public enum ProductMovementType
	{
		/// <summary>
		/// ReceivedByPlayerFromApp is 1 and SpendedByPlayerFromApp is 16, read from
		/// GS_PRODUCT_ACTION_RECEIVE and GS_PRODUCT_ACITON_SPEND, so changing either constant
		/// changes the enum as well.
		/// </summary>
		ReceivedByPlayerFromApp = GS_PRODUCT_ACTION_RECEIVE,
		SpendedByPlayerFromApp = GS_PRODUCT_ACITON_SPEND
	}

	/// <summary>
	/// Product action ids (product_action_id) of rewards.
	/// </summary>
	public enum ProductMovementActionId
	{
		/// <summary>
		/// Equal to 8, the same number as ProductActionType.Reward below; the two are separate enum
		/// types, so comparing them directly needs an int cast on each side.
		/// </summary>
		Rewarded = GS_PRODUCT_ACTION_RECEIVED_AS_REWARD
	}

	/// <summary>
	/// Movement source type of income the game pays out on the map (business buildings): the
	/// location.
	/// </summary>
	public enum MovementSourceType
	{
		/// <summary>
		/// Equal to 4, the same number as ProductMovementSource.Location, because both read
		/// GS_MOVEMENT_SOURCE_TYPE_LOCATION.
		/// </summary>
		ReceivedFromGame = GS_MOVEMENT_SOURCE_TYPE_LOCATION
	}

	/// <summary>
	/// Product action id of income paid as a reward.
	/// </summary>
	public enum ProductActionType
	{
		Reward = GS_PRODUCT_ACTION_RECEIVED_AS_REWARD
	}

    public const string PARAM_NONE = "none";

    public const string DEFAULT_KEY = "";
    public const string MATERIALS_KEY = "Materials";

    public const string ISO_CODE_USD = "USD";

	/// <summary>
	/// From here on, each string is the literal key or value that gets reported; renaming a
	/// constant changes nothing outside the code, but editing its text changes what the receiving
	/// side sees.
	/// </summary>
	public const string PARAM_ID = "id";
	public const string PARAM_BOOSTER_NOOBH_HELP_BOUGHT = "BoosterNoobHelpBought";
	public const string PARAM_BUNDLE_VERSION = "bundle_ver";
    public const string PARAM_FULL_BUNDLE_VERSION = "full_bundle_ver";
    public const string PARAM_LEVEL_VERSION = "level_ver";
    public const string PARAM_AB_GROUP = "abgroup";
	public const string PARAM_IS_TUTORIAL = "is_tutorial";
	public const string PARAM_TYPE = "type";
	public const string PARAM_TYPE_ID = "type_id";
	public const string PARAM_LEVEL_ID = "level_id";
	public const string PARAM_LEVEL_MAT_ID = "level_mat_id";
	public const string PARAM_STEPS_LIMIT = "steps_lim";
	/// <summary>
	/// Text containing {0} is a composite-format placeholder: string.Format(PARAM_GOAL, 2) gives
	/// "goal_2", and PARAM_TILES_REC with 2 gives "tiles_rec_2".
	/// </summary>
	public const string PARAM_GOAL = "goal_{0}";
	public const string PARAM_TILES_REC = "tiles_rec_{0}";
	/// <summary>
	/// PARAM_X_BOOSTER holds "x_booster", the same text as PARAM_BOOSTER_X further down, so either
	/// name produces the same key.
	/// </summary>
	public const string PARAM_X_BOOSTER = "x_booster";
	public const string PARAM_X_BOOSTER_SPEED = "x_booster_speed";

	public const string PARAM_COMPLETED = "completed";
	public const string PARAM_COMPLETED_TYPE = "type_completed";
	public const string PARAM_ADD_STEPS = "addsteps";
	public const string PARAM_BOOSTS_ON_LEVEL = "boosts_onlvl";
	public const string PARAM_BOOSTS_BEFORE_LEVEL = "boosts_beforelvl";
	public const string PARAM_UNUSED_STEPS = "unused_steps";
	public const string PARAM_GOLD_VALUE = "gold_value";
	public const string PARAM_LEVEL_DEPOSITS = "level_deposits";
	public const string PARAM_COINS_SPENT = "coins_spent";
	public const string PARAM_COINS_RECEIVED = "coins_received";
	/// <summary>
	/// Formatted with 2, this gives "curr2_received", which is exactly the value of
	/// PARAM_CURR2_RECEIVED on the next line.
	/// </summary>
	public const string PARAM_CURR_RECEIVED = "curr{0}_received";
	public const string PARAM_CURR2_RECEIVED = "curr2_received";
	public const string PARAM_NEW_DEPOSITOR = "new_depositor";
	public const string PARAM_IS_DEPOSITOR = "is_depositor";
	public const string PARAM_IS_CLIENT_DEPOSITOR = "is_client_depositor";
	public const string PARAM_GROSS = "gross";
	/// <summary>
	/// "booster_{0}" is the same text as PARAM_BOOSTER_FORMAT; PARAM_BOOSTER_ADD has no underscore
	/// before the slot, so with 1 it gives "booster_add1".
	/// </summary>
	public const string PARAM_BOOSTER = "booster_{0}";
	public const string PARAM_BOOSTER_ADD = "booster_add{0}";
	public const string PARAM_RATIO = "ratio{0}";
	public const string PARAM_TUTORIAL_STEP = "tutorial_step";
	public const string PARAM_TUTORIAL_STEP_ID = "tutorial_step_id";
	public const string PARAM_CATEGORY_ID = "category_id";
	public const string PARAM_ITEM_ID = "item_id";
	public const string PARAM_COINS_BALANCE = "coins_balance";
	public const string PARAM_SOURCE_TYPE_ID = "source_type_id";
	public const string PARAM_SOURCE_ID = "source_id";
	/// <summary>
	/// The pre and post templates differ only in their prefix: with 1 they give "pre_curr1" and
	/// "post_curr1", and likewise "pre_boost1" and "post_boost1".
	/// </summary>
	public const string PARAM_PRE_CURR = "pre_curr{0}";
	public const string PARAM_POST_CURR = "post_curr{0}";
	public const string PARAM_PRE_BOOST = "pre_boost{0}";
	public const string PARAM_POST_BOOST = "post_boost{0}";
	public const string PARAM_FRIENDS = "friends";
	public const string PARAM_PURCHASE_NAME = "purchase_name";
	public const string PARAM_PRICE = "price";
	public const string PARAM_LOCATION_ID = "location_id";
	public const string PARAM_ACTION_ID = "action_id";
	public const string PARAM_TARGET = "target";
	public const string PARAM_END = "end";
	public const string PARAM_REWARD_TYPE = "reward_type";
	public const string PARAM_REWARD_COUNT = "reward";
	public const string PARAM_BUSINESS_ID = "business_id";
	public const string PARAM_CURRENCY_SPENT = "curr_spent{0}";
	public const string PARAM_SPENT = "spent";
    public const string PARAM_CURRENCY_TYPE = "curr_type";
    public const string PARAM_TRAINING_ID = "training_id";
    public const string PARAM_SCREEN_SOURCE = "screen_source";
    public const string PARAM_TRIGGERED_BY = "trig_by";
    public const string PARAM_LEVEL_ID_OLD = "level_id_last";
    public const string PARAM_LEVEL_MAT_ID_OLD = "level_mat_id_last";
	public const string PARAM_LEVEL_ID_NEW = "level_id_new";
    public const string PARAM_LEVEL_MAT_ID_NEW = "level_mat_id_new";
    /// <summary>
    /// With an argument of 1 these three give "currency1", "currency1_last" and "currency1_new".
    /// </summary>
    public const string PARAM_CURRENCY = "currency{0}";
    public const string PARAM_CURRENCY_OLD = "currency{0}_last";
    public const string PARAM_CURRENCY_NEW = "currency{0}_new";
    public const string PARAM_UNSYNC_COINS = "unsync_coins";
    public const string PARAM_UNSYNC_LEVEL_MAIN = "unsync_level_main";
    public const string PARAM_SELECTED = "selected";
	public const string PARAM_LIVES_BALANCE = "lives_balance";
	public const string PARAM_BUILD_VERSION = "build_version";
	public const string PARAM_DURATION = "duration";
	public const string PARAM_START_TIME = "start_time";
	public const string PARAM_END_TIME = "end_time";
	public const string PARAM_ENVIRONMENT = "environment";
	public const string PARAM_MAJOR_BUNDLE_VERSION = "major_bundle_version";
	public const string PARAM_SYSTEM_LANGUAGE = "system_language";
	public const string PARAM_REWARD_ID = "reward_id";
	public const string PARAM_AMOUNT = "amount";
	public const string PARAM_AMOUNT_COLLECTED = "amount_collected";
	public const string PARAM_ACCEPT = "accept";
	public const string PARAM_BUSINESS_ITEM_LEVEL = "business_level";
    public const string PARAM_TASK_ID = "task_id";
    public const string PARAM_TASK_TYPE = "task_type";
    public const string PARAM_TASK_ACTION_ID = "task_action_id";
    /// <summary>
    /// With 1 this gives "curr_bal1"; it has no separator between the prefix and the slot number.
    /// </summary>
    public const string PARAM_CURRENCY_BALANCE = "curr_bal{0}";
    public const string PARAM_LOCATION_UNLOCKED = "location_unlocked";
    public const string PARAM_AB_TESTGROUP_ID = "ab_testgroup_id";
    public const string PARAM_AB_TESTGROUP_VER = "ab_testgroup_ver";
    public const string PARAM_STARTED = "started";
    public const string PARAM_PASSED = "passed";
    public const string PARAM_NOOB_HELP_BOUGHT_COUNT = "noob_help_bought";
    public const string PARAM_LINE_TYPE = "line_type";
	public const string PARAM_TYPE_TEAM = "type_team";
	public const string PARAM_TEAM_ID = "team_id";
	public const string PARAM_NEEDED_LEVEL = "needed_level";
	public const string PARAM_SPENT_CREATE = "spent_create";
	public const string PARAM_JOIN_ACTION = "join_action";
	/// <summary>
	/// Sends "triggered_by", which differs from PARAM_TRIGGERED_BY ("trig_by"), so the two
	/// constants are not interchangeable.
	/// </summary>
	public const string PARAM_TRIGGERED_BY_TEAM = "triggered_by";
	public const string PARAM_RATING_TEAM = "rating_team";
	public const string PARAM_LEADER_USERID = "leader_userid";
	public const string PARAM_MEMBERS_COUNT = "members";
	public const string PARAM_QUIT_TEAM = "quit";
	public const string PARAM_MEMBER_USER_ID = "member_userid";
	public const string PARAM_STARS_EARNED_USER = "stars_earned_user";
	public const string PARAM_STARS_EARNED_TEAM = "stars_earned_team";
	/// <summary>
	/// Sends "TeamID", which is different text from PARAM_TEAM_ID ("team_id").
	/// </summary>
	public const string PARAM_TEAM_ID_TOURNAMENT = "TeamID";
	public const string PARAM_SOURCE = "source";
	public const string PARAM_WIN = "win";
	public const string PARAM_OPPONENT_TEAM_ID = "opponentTeamId";
    public const string PARAM_CUTSCENE = "cutscene";

	//--------------------
	public const string PARAM_BOOST_USED_IN_LEVEL = "boost_used_inlvl";
	public const string PARAM_BOOST_USED_BEFORE_LEVEL = "boost_used_beforelvl";

	/// <summary>
	/// These are booster names in their reported form; they are separate from the BoosterType enum
	/// and from the GS_PRODUCT_BOOSTER_* product names further down.
	/// </summary>
	public const string PARAM_BOOSTER_FRUITMIX_AND_WATERMELON = "FruitmixWatermelon";
	public const string PARAM_BOOSTER_WATERMELON = "Watermelon";
	public const string PARAM_BOOSTER_PUMPKIN_AND_WATERMELON = "PumpkinWatermelon";
	public const string PARAM_BOOSTER_MEGAGRAPEFRUIT = "Megagrapefruit";
	public const string PARAM_BOOSTER_VITAMIN_BOMB = "VitaminBomb";
    public const string PARAM_BOOSTER_RAKES = "Rakes";
    public const string PARAM_BOOSTER_SWAP = "Swap";

	/// <summary>
	/// The trailing period is part of both values, so any text appended to them follows the period
	/// directly.
	/// </summary>
	public const string PARAM_LIZARD_REFIL = "LizardRefill.";
	public const string PARAM_STEP_REFIL = "TurnsRefill.";
	public const string PARAM_REFIL_LIVES = "LivesRefill";
	//--------------------
	public const string PURCHASE_TYPE_REFILL_OF_LIVES = "RefillOfLives";
	public const string PURCHASE_TYPE_CONINUE_PLAYING = "ContinuePlaying";
	public const string PURCHASE_TYPE_BOOSTS = "Boosts";
	// Tutorial API
	public const string TUTORIAL_LOADED_PASSED = "first loaded passed";
	public const string TUTORIAL_PLAY_BUTTON_PUSHED = "play button pushed";
	public const string TUTORIAL_LEVEL_STARTED = "level_started_{0}";
	/// <summary>
	/// Two-slot templates: string.Format with 1 and 3 gives "fue_1_step_3_start" and
	/// "fue_1_step_3_finish".
	/// </summary>
	public const string TUTORIAL_SEQUENCE_MATCH3_FUE_STARTED_FORMAT = "fue_{0}_step_{1}_start";
	public const string TUTORIAL_SEQUENCE_MATCH3_FUE_FINISHED_FORMAT = "fue_{0}_step_{1}_finish";

	/// <summary>
	/// Unlike most keys here, these two use a space and PascalCase ("ISO Code", "TransactionID"),
	/// and the text is sent exactly as written.
	/// </summary>
	public const string PARAM_ISO_CODE = "ISO Code";
	public const string PARAM_TRANSACTION_ID = "TransactionID";
	public const string PARAM_CATEGORY = "category";

    public const string PARAM_TIME = "time";
    public const string PARAM_TIME_TO_END = "time_to_end";
    public const string PARAM_IS_AUTO = "is_auto";
    public const string PARAM_IS_AVAILABLE = "is_available";

    public const string PARAM_RESULT = "result";
    public const string PARAM_SPECIAL_OFFER_AVAILABLE = "special_offer_available";

	public const string PARAM_PROGRESS = "progress";
	public const string PARAM_CHECKPOINT_1 = "checkpoint_1";

	public const string PARAM_MAX_COINS = "max_coins";
	public const string PARAM_TIME_LIMIT = "time_limit";

	public const string PARAM_MECHANIC_ID = "mechanic_id";

	public const string PARAM_SPEED_X = "speedx_limit";
	public const string PARAM_BOOSTER_X = "x_booster";

	/// <summary>
	/// PARAM_BOOSTER_FORMAT, PARAM_GOAL_FORMAT and PARAM_TILE_REC repeat the text of PARAM_BOOSTER,
	/// PARAM_GOAL and PARAM_TILES_REC, so keys built from either name match.
	/// </summary>
	public const string PARAM_BOOSTER_FORMAT = "booster_{0}";
	public const string PARAM_GOAL_FORMAT = "goal_{0}";
	public const string PARAM_TILE_REC = "tiles_rec_{0}";

	public const string PARAM_SPENT_IN = "spent_in";

	/// <summary>
	/// Both are one-slot templates: with 2 they give "offers_showed_2" and "segment_2";
	/// PARAM_SEGMENT_NAME below is the plain "segment" with no slot.
	/// </summary>
	public const string PARAM_OFFERS_SHOWED = "offers_showed_{0}";
    public const string PARAM_SEGMENT = "segment_{0}";

    public const string PARAM_TRIGGER_ID = "trigger_id";
    public const string PARAM_TRIGGER_SOURCE_ID = "trigger_source_id";
    public const string PARAM_FULL_SHOP = "full_shop";

	public const string PARAM_SPIN_STATUS = "spin_status";

	public const string PARAM_SEGMENT_NAME = "segment";

	public const string PARAM_ACTION = "action";


	public const string PARAM_CUP_NAME = "cup_name";
	public const string PARAM_USER_RATING = "user_raiting";
	public const string PARAM_USER_TEAM = "user_team";
	public const string PARAM_TEAM_RATING = "team_rating";
	public const string PARAM_CUP_RANK = "cup_rank";
	public const string PARAM_CUP_PROGRESS = "cup_progress";
	/// <summary>
	/// With 2 this gives "offers_purchased_2", matching the shape of PARAM_OFFERS_SHOWED.
	/// </summary>
	public const string PARAM_OFFERS_PURCHASED = "offers_purchased_{0}";
	public const string PARAM_DAY = "day";

	// Tournament
	public const string PARAM_TOURNAMENT_ID = "id_tournament";
	public const string PARAM_TOURNAMENT_TYPE = "tournament_type";
	public const string PARAM_GROUP_ID = "group_id";
	public const string PARAM_GROUP_ID_D = "group_id_d";
	public const string PARAM_GROUP_ID_W = "group_id_w";
	public const string PARAM_GROUP_ID_M = "group_id_m";
	public const string PARAM_FINAL_SCORE = "final_score";
	public const string PARAM_SCORE_D = "score_d";
	public const string PARAM_SCORE_W = "score_w";
	public const string PARAM_SCORE_M = "score_m";
	public const string PARAM_RANKING = "ranking";
	public const string PARAM_RANKING_D = "ranking_d";
	public const string PARAM_RANKING_W = "ranking_w";
	public const string PARAM_RANKING_M = "ranking_m";
	public const string PARAM_WINNER_D = "winner_d";
	public const string PARAM_WINNER_W = "winner_w";
	public const string PARAM_WINNER_M = "winner_m";
	public const string PARAM_WINNER_RANK_D = "winner_d_rank";
	public const string PARAM_WINNER_RANK_W = "winner_w_rank";
	public const string PARAM_WINNER_RANK_M = "winner_m_rank";
	public const string PARAM_REWARD_ID_D = "reward_id_d";
	public const string PARAM_REWARD_ID_W = "reward_id_w";
	public const string PARAM_REWARD_ID_M = "reward_id_m";
	public const string PARAM_TOUR_FIN_D = "tour_fin_d";
	public const string PARAM_TOUR_FIN_W = "tour_fin_w";
	public const string PARAM_TOUR_FIN_M = "tour_fin_m";
	public const string PARAM_TOUR_LEADERBOARD = "tour_leaderb";
	public const string PARAM_TOUR_HINT = "hint";
	public const string PARAM_SCORE_PRE = "score_pre";
	public const string PARAM_SCORE_RECEIVED = "score_rec";
	public const string PARAM_SCORE_TOTAL = "total_score";

	// Game server
	public const string PARAM_PLAYER_ID = "player_id";
	public const string PARAM_DEVICE_MODEL = "model";
	public const string PARAM_DEVICE_SERIAL = "serial";
	public const string PARAM_DEVICE_RAM = "ram";
	public const string PARAM_DEVICE_CPU = "cpu";
	public const string PARAM_DEVICE_GFX_NAME = "gfx_name";
	public const string PARAM_DEVICE_GFX_VENDOR = "gfx_vendor";
	public const string PARAM_DEVICE_DEVICE_ID = "device_id";
	public const string PARAM_DEVICE_ADVERTISING_ID = "advertising_id";
	public const string PARAM_DEVICE_CPU_COUNT = "cpu_count";
	public const string PARAM_DEVICE_DPI = "dpi";
	public const string PARAM_DEVICE_SCREEN = "screen";
	public const string PARAM_DEVICE_GFX_SHADER = "gfx_shader";
	public const string PARAM_DEVICE_GFX_VERSION = "gfx_ver";
	public const string PARAM_DEVICE_TEXTURE_SIZE = "max_texture_size";
	public const string PARAM_DEVICE_APP_VERSION = "app_version";
	public const string PARAM_DEVICE_TEST = "in_Test";
	public const string PARAM_DEVICE_USER_ID = "user_id";

	/// <summary>
	/// The PARAM_NEW_* keys are PascalCase and do not match their snake_case counterparts, for
	/// example "LevelId" against PARAM_LEVEL_ID's "level_id", so they cannot be swapped.
	/// </summary>
	public const string PARAM_NEW_TASK_ID = "TaskId";
	public const string PARAM_NEW_TASK_ACTION_ID = "TaskActionId";
	public const string PARAM_NEW_LEVEL_ID = "LevelId";
	public const string PARAM_NEW_LEVEL_MAT_ID = "MaterialsId";
	public const string PARAM_LEVELS_TILL_NEXT_REWARD = "LevelsTillNextReward";
	public const string PARAM_NEW_TYPE_ID = "TypeId";
	public const string PARAM_NEW_LEVEL_VER = "LevelVer";
	public const string PARAM_NEW_LEVEL_VER_DATE = "LevelVerDate";
	public const string PARAM_NEW_CLIENT_VERSION = "ClientVersion";
    public const string PARAM_NEW_BUNDLE_VER = "BundleVer";
    public const string PARAM_NEW_FULL_BUNDLE_VER = "FullBundleVer";
	/// <summary>
	/// These two are paired by index: with 1 they give "RewardId1" and "RewardAmount1".
	/// </summary>
	public const string PARAM_NEW_REWARD_ID = "RewardId{0}";
	public const string PARAM_NEW_REWARD_AMOUNT = "RewardAmount{0}";
	public const string PARAM_NEW_PANDA_BALANCE = "PandaBalanceLevel";
	public const string PARAM_NEW_AB_EVENT_GROUP = "ABEventGroup";
	public const string PARAM_NEW_SECONDARY_LEVEL = "SecondaryLevelId";
	public const string PARAM_DIFFICULTY = "Difficulty";
	public const string PARAM_NEW_IS_DEPOSITOR = "IsDepositorClient";
	public const string PARAM_NEW_GOAL = "Goal";
	public const string PARAM_NEW_GOAL_COLLECTED = "GoalCollected";
	public const string PARAM_NEW_IS_COMPLETED = "Completed";
	/// <summary>
	/// With 1 the tile and bomb templates give "Tile1" and "Bomb1"; PARAM_MIX_BOMB_FORMAT takes two
	/// slots, so 1 and 3 give "Bomb1Bomb3".
	/// </summary>
	public const string PARAM_TILE_FORMAT = "Tile{0}";
	public const string PARAM_BOMB_FORMAT = "Bomb{0}";
	public const string PARAM_MIX_BOMB_FORMAT = "Bomb{0}Bomb{1}";
	public const string PARAM_NEW_PRICE = "Price";
	public const string PARAM_NEW_PRODUCT_ID = "ProductId";
    public const string PARAM_NEW_TRIGGER_ID = "TriggerId";
    public const string PARAM_NEW_TRIGGER_SOURCE_ID = "TriggerSourceId";
    public const string PARAM_NEW_FIRST_DEPOSIT = "IsFirstDeposit";
    public const string PARAM_LEVEL_TURNSLEFT = "turnsleft";
	public const string PARAM_DEPOSITS_COUNT = "deposits";
    public const string PARAM_VERSION = "Version";

	// Quest_try
	public const string PARAM_QUEST_ID = "QuestID";
	public const string PARAM_GAME_DAY = "GameDay";

	// Location
	public const string PARAM_LOCATION = "Location";

	// Customization
	public const string PARAM_CUSTOMIZATION_ID = "CustomizationID";

	// More games
	public const string PARAM_MORE_GAMES_SHOWED = "game_showed";
	public const string PARAM_MORE_GAMES_CHOSED = "choose_game";

	public const string PARAM_EVENT_NAME = "event_name";
	public const string PARAM_CUSTOMIZATION_NAME = "customization_name";
	public const string PARAM_CURRENCY_SPENT_NEW = "currency_spent";
  public const string PARAM_EVENT_LEVEL_ID = "event_level_id";

	public const string PARAM_TOY_ID = "toy_id";
	public const string PARAM_TOY_COLLECTED = "toy_collected";
	
	//referral
	public const string PARAM_USER_ID_INVITATION_SENDER = "user_id_invitation_sender";
    public const string PARAM_FRIEND_USER_ID = "friend_user_id";
    public const string PARAM_FRIEND_LEVEL_ID = "friend_level_id";
    public const string PARAM_CURRENT_FRIENDS_AMOUNT = "current_friends_amount";

    /// <summary>
    /// Referral window actions; REFERRAL_OPEN_WINDOW has the same text, "open", as
    /// BATTLE_PASS_OPEN, so the value alone does not tell which feature it came from.
    /// </summary>
    public const string REFERRAL_REMOVE_FRIEND = "remove_friend";
    public const string REFERRAL_REMOVE_FRIEND_YES = "remove_friend_yes";
    public const string REFERRAL_REMOVE_FRIEND_NO = "remove_friend_no";
    public const string REFERRAL_GET_REWARD = "get_reward";
    public const string REFERRAL_OPEN_WINDOW = "open";
    public const string REFERRAL_CLOSE_WINDOW = "close";
    public const string REFERRAL_OPEN_WINDOW_HIGHLIGHTED = "open_highlighted";
    public const string REFERRAL_CLOSE_WINDOW_HIGHLIGHTED = "close_highlighted";
    public const string REFERRAL_OPEN_HINT = "open_hint";
    public const string REFERRAL_ADD_FRIEND = "add_friend";

	//Battlepass
	public const string BATTLE_PASS_OPEN = "open";
	public const string BATTLE_PASS_FREE_CLAIM = "free_claim";
	public const string BATTLE_PASS_GOLD_CLAIM = "gold_claim";
	public const string BATTLE_PASS_FINAL_CLAIM = "final_claim";
	public const string BATTLE_PASS_GOLD_KEY = "gold_key";
	public const string PARAM_BATTLE_PASS_NAME = "BattlePass_Name";
	public const string PARAM_BATTLE_STAGE = "stage";
	public const string PARAM_BATTLE_STAGE_COMPLETE = "stage_complete";
	public const string PARAM_REWARD_DAY = "reward_day";
	public const string PARAM_TASK_DAY = "task_day";

	public const string COMPLETED = "completed";

	// Tutorial API
	public const string TUTORIAL_STEP_BUNDLE_DOWNLOAD_START = "bundle_download_start";
	public const string TUTORIAL_STEP_BUNDLE_DOWNLOAD_FINISH = "bundle_download_finish";
	public const string TUTORIAL_STEP_TUTORIAL_START = "tutorial_start";	
	public const string TUTORIAL_STEP_DORBERO_LOGO = "dorbero_logo";
	public const string TUTORIAL_STEP_FUE_1_START = "fue_1_start";
	public const string TUTORIAL_STEP_PLAY1_BTN_PRESS = "play1_btn_press";
	public const string TUTORIAL_STEP_PLAY2_BTN_PRESS = "play2_btn_press";
	/// <summary>
	/// One-slot templates: with 1 they give "level_1_win" and "level_1_finish".
	/// </summary>
	public const string TUTORIAL_STEP_LEVEL_WIN = "level_{0}_win";
	public const string TUTORIAL_STEP_LEVEL_FINISH = "level_{0}_finish";	
	public const string TUTORIAL_STEP_FUE_DICTIONARY_SHOW = "fue_dictionary_show";
	public const string TUTORIAL_STEP_FUE_DICTIONARY_HIDE = "fue_dictionary_hide";
    public const string TUTORIAL_STEP_FUE_QUEST_SHOW = "fue_quest_show";
    public const string TUTORIAL_STEP_FUE_QUEST_HIDE = "fue_quest_hide";
        
	/// <summary>
	/// With 1, TUTORIAL_BOOSTER_FUE_START gives "fue_1_start", the same text as
	/// TUTORIAL_STEP_FUE_1_START; the unlock templates give "booster_1_unlock_show" and
	/// "booster_1_unlock_hide".
	/// </summary>
	public const string TUTORIAL_BOOSTER_UNLOCK_SHOW = "booster_{0}_unlock_show";
	public const string TUTORIAL_BOOSTER_UNLOCK_HIDE = "booster_{0}_unlock_hide";
	public const string TUTORIAL_BOOSTER_FUE_START = "fue_{0}_start";
	public const string TUTORIAL_BOOSTER_FUE_FINISH = "fue_{0}_finish";
	public const string TUTORIAL_FINISH = "Tutorial_finish";
	
	//GAMECONTROLLER
	public const string GAMECONTROLLER_1 = "GAMECONTROLLER_1";
	public const string GAMECONTROLLER_2 = "GAMECONTROLLER_2";
	public const string GAMECONTROLLER_3 = "GAMECONTROLLER_3";
	public const string GAMECONTROLLER_4 = "GAMECONTROLLER_4";
	public const string GAMECONTROLLER_5 = "GAMECONTROLLER_5";

    public const string PARAM_BUNDLE_VERSION_MINOR = "bundle_ver_minor";
    
    // Categories
    public const string CATEGORY_BUILDINGS_CUSTOMIZATION = "building";
    /// <summary>
    /// CATEGORY_MATCH3 holds "match3", the same text as BUY_IAP_SOURCE_TYPE_ID_MATCH3.
    /// </summary>
    public const string CATEGORY_BUSSINESS = "business";
    public const string CATEGORY_MATCH3 = "match3";
    public const string CATEGORY_FACEBOOK = "facebook";
    public const string CATEGORY_BOOSTERS = "boosters";
	public const string CATEGORY_SHOP = "shop";
	public const string CATEGORY_IAP = "iap";
	public const string CATEGORY_ADS = "ads";
	public const string CATEGORY_LOCATION = "location";
    public const string CATEGORY_DAILYTASK = "dailytask";

    public const string SCORE_SOURCE_MATCH3 = "main_level";

    // Sources
    public const string COINS_SOURCE_ID_DAILY = "daily";
    public const string COINS_SOURCE_ID_TIMED = "timed";
    public const string COINS_SOURCE_ID_COMPLETE_LEVEL = "complete_level";
    public const string COINS_SOURCE_ID_BONUS = "bonus";
    public const string COINS_SOURCE_ID_GIFT = "gift";
    public const string COINS_SOURCE_ID_COMPLETE_CHAPTER = "complete_chapter";
	/// <summary>
	/// The only template among the coin sources: with 2 it gives "unlock_area_2".
	/// </summary>
	public const string COINS_SOURCE_ID_UNLOCK_AREA = "unlock_area_{0}";
	public const string COINS_SOURCE_ID_COMPLETE_DAY = "complete_day";
    public const string COINS_SOURCE_ID_DAILY_BONUS = "daily_bonus";
    public const string COINS_SOURCE_ID_MISSING_DAYS = "missing_days";

    public const string BUY_IAP_SOURCE_TYPE_ID_JOURNAL = "journal";
    public const string BUY_IAP_SOURCE_TYPE_ID_MATCH3 = "match3";
    public const string BUY_IAP_SOURCE_TYPE_ID_REFILL_LIVES = "lives";
    public const string BUY_IAP_SOURCE_TYPE_ID_DEFAULT = "default";
    public const string BUY_IAP_SOURCE_TYPE_ID_BUILDINGS = "buildings";
    public const string AD_SOURCE_TYPE_LIVES = "match3_end_lives";


    /// <summary>
    /// Each purchase-source string here has a numeric twin in the *_INT block below, and
    /// GetSourceIDInt converts the string into that number; adding a source needs a string, an int,
    /// a dictionary entry and a switch case.
    /// </summary>
    public const string BUY_IAP_SOURCE_ID_BUSINESS = "business";
    public const string BUY_IAP_SOURCE_ID_SHOP = "shop";
    public const string BUY_IAP_SOURCE_ID_CUSTOMIZATION = "customization";
    public const string BUY_IAP_SOURCE_ID_GET_MORE_LIVES = "get_more_lives";
    public const string BUY_IAP_SOURCE_ID_PANDA_BANK = "panda_bank";
    public const string BUY_IAP_SOURCE_ID_SPEED_UP = "speed_up";
    public const string BUY_IAP_SOURCE_ID_BUY_BOOSTERS_BEFORE_MATCH3 = "boosters_pre_level";
    public const string BUY_IAP_SOURCE_ID_BUY_BOOSTERS_HAMMER = "booster_hammer";
    public const string BUY_IAP_SOURCE_ID_BUY_BOOSTERS_AFTER_FAIL = "boosters_after_fail";
    public const string BUY_IAP_SOURCE_ID_OUT_OF_MOVES = "out_of_moves";
    public const string BUY_IAP_SOURCE_ID_BALOONS_FAIL = "baloons_fail";
    public const string BUY_IAP_SOURCE_ID_NOOB_HELP = "noob_help";
    public const string BUY_IAP_SOURCE_ID_TIMED_UP = "timed_up";

    /// <summary>
    /// Numbered 1 to 13 in the same order as the strings above; GetSourceIDInt returns one of these
    /// or -1, so it never returns 0.
    /// </summary>
    public const int BUY_IAP_SOURCE_ID_BUSINESS_INT = 1;
    public const int BUY_IAP_SOURCE_ID_SHOP_INT = 2;
    public const int BUY_IAP_SOURCE_ID_CUSTOMIZATION_INT = 3;
    public const int BUY_IAP_SOURCE_ID_GET_MORE_LIVES_INT = 4;
    public const int BUY_IAP_SOURCE_ID_PANDA_BANK_INT = 5;
    public const int BUY_IAP_SOURCE_ID_SPEED_UP_INT = 6;
    public const int BUY_IAP_SOURCE_ID_BUY_BOOSTERS_BEFORE_MATCH3_INT = 7;
    public const int BUY_IAP_SOURCE_ID_BUY_BOOSTERS_HAMMER_INT = 8;
    public const int BUY_IAP_SOURCE_ID_BUY_BOOSTERS_AFTER_FAIL_INT = 9;
    public const int BUY_IAP_SOURCE_ID_OUT_OF_MOVES_INT = 10;
    public const int BUY_IAP_SOURCE_ID_BALOONS_FAIL_INT = 11;
    public const int BUY_IAP_SOURCE_ID_NOOB_HELP_INT = 12;
    public const int BUY_IAP_SOURCE_ID_TIMED_UP_INT = 13;

    // Tutorial API
    public const string TUTORIAL_STEP_PLAY_BUTTON_PRESSED = "play_button_pushed";
    public const string TUTORIAL_STEP_FIRST_LOADED_PASSED = " first_loaded_passed";
    

    // Location API
    public const string LOCATION_ACTION_OPENED = "opened";
    public const string LOCATION_ACTION_RESTORED = "restored";

    // Business API
    public const string BUSINESS_ACTION_BUILD = "activate";
    public const string BUSINESS_ACTION_BUY = "buy";

	public const string BUSINESS_ACTION_REMOVED = "remove";

	/// <summary>
	/// BUSINESS_ACTION_AVAILABLE has the same text, "available", as TRAINING_ACTION_AVAILABLE.
	/// </summary>
	public const string BUSINESS_ACTION_AVAILABLE = "available";
	public const string BUSINESS_ACTION_UPGRADE = "upgrade";
	public const string BUSINESS_ACTION_USE = "use";

	//Tournament API
	public const int TOURNAMENT_TUTORIAL_STEP_CUTSENE_STEP_ID = 1;
	public const int TOURNAMENT_TUTORIAL_STEP_TAP_BOMB_STEP_ID = 2;
	public const int TOURNAMENT_TUTORIAL_STEP_SHOW_MATCH3_TASK_SCORES_STEP_ID = 3;
	public const int TOURNAMENT_TUTORIAL_STEP_SHOW_MATCH3_COMPLETE_LEVEL_SCORES_STEP_ID = 4;
	public const int TOURNAMENT_TUTORIAL_STEP_SHOW_POPUP_AFTER_MATCH3 = 5;

	// Rate App
	public const string RATE_APP_SCREEN_SOURCE_LEVEL_FINISHED = "level_finished";
	public const string RATE_APP_SCREEN_SOURCE_SETTINGS = "settings";
	/// <summary>
	/// RATE_APP_TRIGGERED_BY_USER, SHARE_TRIGGERED_BY_USER and INVITE_TRIGGERED_BY_USER all hold
	/// "user".
	/// </summary>
	public const string RATE_APP_TRIGGERED_BY_USER = "user";

    public const string SHOP_CATEGORY_ID_BUILDINGS = "buildings";

	public const string AD_TARGET_COINS = "coins";
	public const string AD_TARGET_LIVES = "lives";

	// Training API
	public const string TRAINING_ACTION_AVAILABLE = "available";
	public const string TRAINING_ACTION_FINISHED = "finished";

	// Share API
	public const string SHARE_TYPE_FB = "fb";
	public const string SHARE_TYPE_APP = "app";
	public const string SHARE_SCREEN_SOURCE_MATCH3 = "match3_{0}_{1}_{2}"; // mainLevelId_internalLevelId_executionCount
	public const string SHARE_SCREEN_SOURCE_DEFAULT = "game_ui";
	public const string SHARE_TRIGGERED_BY_USER = "user";

	// Invite API
	public const string INVITE_TRIGGERED_BY_USER = "user";
	public const string INVITE_SCREEN_SOURCE = "default";

    /// <summary>
    /// Each offline event value is the same as the part of the constant's name after
    /// GS_OFFLINE_EVENT_.
    /// </summary>
    public const string GS_OFFLINE_EVENT_CONNECT = "CONNECT";
    public const string GS_OFFLINE_EVENT_LOGIN = "LOGIN";
	public const string GS_OFFLINE_EVENT_USER_PROFILE = "USER_PROFILE";
    public const string GS_OFFLINE_EVENT_SET_LEVEL = "SET_LEVEL";
    public const string GS_OFFLINE_EVENT_DISCONNECT = "DISCONNECT";
    public const string GS_OFFLINE_EVENT_SEND_TRANSACTION = "SEND_TRANSACTION";
    public const string GS_OFFLINE_EVENT_TRANSACTION_RESULT = "TRANSACTION_RESULT";
    public const string GS_OFFLINE_EVENT_PROGRESS_START = "PROGRESS_START";
    public const string GS_OFFLINE_EVENT_PROGRESS_FINISH = "PROGRESS_FINISH";
    public const string GS_OFFLINE_EVENT_PRODUCT_MOVEMENTS = "PRODUCT_MOVEMENTS";

    //Game_server_category
    public const int GS_CATEGORY_TYPE_ID_REGULAR_LEVEL = 1;
    public const int GS_CATEGORY_TYPE_ID_QUEST = 2;
    public const int GS_CATEGORY_TYPE_ID_ANIMALS_LEVEL = 8;
    public const int GS_CATEGORY_TYPE_ID_TIGER_LEVEL = 15;
    public const int GS_CATEGORY_TYPE_ID_LION_LEVEL = 16;
    public const int GS_CATEGORY_TYPE_ID_PANTHER_LEVEL = 17;
    public const int GS_CATEGORY_TYPE_ID_ZEBRA_LEVEL = 18;
    public const int GS_CATEGORY_TYPE_ID_GIRAFEF_LEVEL = 19;
    public const int GS_CATEGORY_TYPE_ID_RHINO_LEVEL = 20;
    public const int GS_CATEGORY_TYPE_ID_FOOD_CART_LEVEL = 21;

	public const string GS_CATEGORY_TYPE_NAME_REGULAR_LEVEL = "Regular level";
    public const string GS_CATEGORY_TYPE_NAME_MATCH3 = "Match3";
    public const string GS_CATEGORY_TYPE_NAME_QUEST = "Quest";
	public const string GS_CATEGORY_TYPE_NAME_ANIMALS_LEVEL = "Animal levels";
	public const string GS_CATEGORY_TYPE_TIGER_LEVEL = "Tiger traning";
	public const string GS_CATEGORY_TYPE_LION_LEVEL = "Lion traning";
	public const string GS_CATEGORY_TYPE_PANTHER_LEVEL = "panther traning";
	public const string GS_CATEGORY_TYPE_ZEBRA_LEVEL = "Zebra traning";
	public const string GS_CATEGORY_TYPE_GIRAFEF_LEVEL = "Giraffe traning";
	public const string GS_CATEGORY_TYPE_RHINO_LEVEL = "Rhino traning";
	public const string GS_CATEGORY_TYPE_FOOD_CART_LEVEL = "Food cart upgrade level";

	//GAME_SERVER
	public const string GS_LEVEL_TYPE_ID = "level_type_id";
	public const string GS_PARAM_PRICE_IN_USD = "price_usd";
    public const string GS_PARAM_ADS_PLACEMENT = "ads_placement";
	public const string GS_BONUS = "bonus";

	// Tournament
	public const string GS_PARAM_TOURNAMENT_KEY = "Tournaments";
	public const string GS_PARAM_STREAK_KEY = "StreakEvent";
    /// <summary>
    /// One-slot templates where the argument comes first: with "abc" they give "abc_scores",
    /// "abc_league_id" and "abc_position".
    /// </summary>
    public const string GS_PARAM_TOURNAMENT_NAME = "{0}_scores";
	public const string GS_PARAM_TOURNAMENT_LEAGUE_ID = "{0}_league_id";
	public const string GS_PARAM_TOURNAMENT_POSITION = "{0}_position";
    public const string GS_PARAM_TOURNAMENT_SCORES = "tournaments_scores";

	//Pigy Bank
	public const string GS_PARAM_PIGGY_BANK_KEY = "PandaBank";
	public const string GS_PARAM_SUPER_PIGGY_BANK_KEY = "SuperPandaBank";
	public const string GS_PARAM_PIGGY_BANK_BALANCE = "panda_bank";
	
	/// <summary>
	/// Two-slot template ending in a pipe: 2 and 5 give "bombs2_5|", so joining several results
	/// produces a pipe-separated run such as "bombs2_5|bombs3_1|".
	/// </summary>
	public const string GS_PARAM_BOMBS = "bombs{0}_{1}|";

	public const int GS_REGULAR_TXN_SOURCE = 0;

	/// <summary>
	/// Transaction status codes numbered 1 to 5.
	/// </summary>
	public const int GS_TXN_STATUS_AUTHORIZED = 1;
	public const int GS_TXN_STATUS_REFUSED = 2;
	public const int GS_TXN_STATUS_CANCELED = 3;
	public const int GS_TXN_STATUS_PENDING = 4;
	public const int GS_TXN_STATUS_ERROR = 5;
	
	public const int GS_PAYMENT_METHOD_FACEBOOK = 1;
	public const int GS_PAYMENT_METHOD_GOOGLE_PLAY = 9;
	public const int GS_PAYMENT_METHOD_APP_STORE = 10;

	/// <summary>
	/// Yes and no are sent as the ints 1 and 0, not as booleans.
	/// </summary>
	public const int YES = 1;
	public const int NO = 0;

	public const int GS_PROGRESS_TYPE_GET = 1;
	public const int GS_PROGRESS_TYPE_OPEN = 2;
	public const int GS_PROGRESS_TYPE_START = 3;
	public const int GS_PROGRESS_TYPE_FINISH = 4;
	public const int GS_PROGRESS_TYPE_CLAIM = 5;
	public const int GS_PROGRESS_TYPE_RANK = 7;

	/// <summary>
	/// The values are not listed in numeric order (16, 17 and 18 sit between 2 and 3), so check the
	/// whole block for a free number before adding one. GetMovementSourceId returns 1, 2, 16 or 17
	/// from here.
	/// </summary>
	public const int GS_MOVEMENT_SOURCE_TYPE_MAIN_LEVEL = 1;
	public const int GS_MOVEMENT_SOURCE_TYPE_ANIMAL_LEVEL = 2;
	public const int GS_MOVEMENT_SOURCE_TYPE_TRAINING_LEVEL = 16;
	public const int GS_MOVEMENT_SOURCE_TYPE_BUSSINES_LEVEL = 17;
	public const int GS_MOVEMENT_SOURCE_TYPE_EVENT_LEVEL = 18;
	public const int GS_MOVEMENT_SOURCE_TYPE_QUEST = 3;
	public const int GS_MOVEMENT_SOURCE_TYPE_LOCATION = 4;
	public const int GS_MOVEMENT_SOURCE_TYPE_STORE = 5;
	public const int GS_MOVEMENT_SOURCE_TYPE_SOCIAL_INVITE = 6;	
	public const int GS_MOVEMENT_SOURCE_TYPE_FRIENDS_EXCHANGE = 7;
	public const int GS_MOVEMENT_SOURCE_TYPE_SOCIAL_PROFILE = 8;
	public const int GS_MOVEMENT_SOURCE_TYPE_LOGIN_BONUS = 9;
    public const int GS_MOVEMENT_SOURCE_TYPE_COLLELCT = 10;
    public const int GS_MOVEMENT_SOURCE_TYPE_TUTORIAL = 11;
	public const int GS_MOVEMENT_SOURCE_TYPE_TIMER = 12;
	public const int GS_MOVEMENT_SOURCE_TYPE_DAILY_BONUS = 19;
	public const int GS_MOVEMENT_SOURCE_TYPE_REWARDED_VIDEO = 20;
	public const int GS_MOVEMENT_SOURCE_TYPE_TOURNAMENT = 21;
	public const int GS_MOVEMENT_SOURCE_TYPE_PANDA_BANK = 22;
	public const int GS_MOVEMENT_SOURCE_TYPE_EXPANDED_PANDA_BANK = 23;

	/// <summary>
	/// Movement source ids are names, while the GS_MOVEMENT_SOURCE_TYPE_* block above holds
	/// numbers.
	/// </summary>
	public const string GS_MOVEMENT_SOURCE_ID_LOCATION = "Location";
	public const string GS_MOVEMENT_SOURCE_ID_MATCH3 = "Match3";
	public const string GS_MOVEMENT_SOURCE_ID_FACEBOOK = "Facebook";
	public const string GS_MOVEMENT_SOURCE_ID_TOURNAMENT = "Tournaments";

	/// <summary>
	/// The nested enums take 1, 8 and 16 from this block.
	/// </summary>
	public const int GS_PRODUCT_ACTION_RECEIVE = 1;
	public const int GS_PRODUCT_ACTION_BUY = 3;
	public const int GS_PRODUCT_ACTION_SEND = 5;
	public const int GS_PRODUCT_ACTION_ACTIVATE = 6;
    public const int GS_PRODUCT_ACTION_RECEIVED_AS_REWARD = 8;
    public const int GS_PRODUCT_ACTION_RECEIVED_FROM_TRANSACTION = 15;
    public const int GS_PRODUCT_ACITON_SPEND = 16;

	/// <summary>
	/// Product names are paired with the GS_PRODUCT_*_ID numbers below; GetProductByReward,
	/// GetProductByBooster and GetProductByCurrency return these pairs together.
	/// </summary>
	public const string GS_PRODUCT_GOLD = "Coins";
    public const string GS_PRODUCT_LIVES = "Lives";
    public const string GS_PRODUCT_PICTURES = "Pictures";
	public const string GS_PRODUCT_KEYS = "Keys";
	public const string GS_PRODUCT_TICKETS = "Tickets";
	public const string GS_PRODUCT_MOVES = "Moves";
    public const string GS_PRODUCT_RAKES = "Rakes";
    public const string GS_PRODUCT_SWITCHERS = "Switchers";
    public const string GS_PRODUCT_BOOSTER_TWO_BOMBS = "BoosterTwoBombs";
	public const string GS_PRODUCT_BOOSTER_LIGHTING = "BoosterLightning";
	public const string GS_PRODUCT_BOOSTER_DYNAMITE_AND_LIGHTING = "BoosterDynamiteAndLightning";
    public const string GS_PRODUCT_BOOSTER_HAMMER = "BoosterHammer";
    public const string GS_PRODUCT_BOOSTER_CROSS_ROCKET = "BoosterCrossRocket";
    public const string GS_PRODUCT_BOOSTER_GLOVE = "BoosterGlove";
	public const string GS_PRODUCT_FOOD = "Food";
	public const string GS_PRODUCT_MATERIALS = "Materials";
	public const string GS_PRODUCT_TIMEBOOSTER = "TimeBooster";
    public const string GS_PRODUCT_FOODCART = "FoodCart";
    public const string GS_PRODUCT_ENCLOSURES = "Enclosures";
    public const string GS_PRODUCT_FRIENDS_PHOTO = "Friends photo";

	//Levels parameters
	public const string GS_LEVEL_VERSION = "LevelVersion";
	public const string GS_LEVEL_ATTEMPTS_COUNT = "LevelAttemptsCount";

	public const string GS_STREAK_LEVEL = "CrownLevel";

	// new product ids
	public const int GS_PRODUCT_GOLD_ID = 1;
	public const int GS_PRODUCT_LIVES_ID = 2;
	public const int GS_PRODUCT_PICTURES_ID = 3;
	public const int GS_PRODUCT_KEYS_ID = 4;
	public const string GS_PRODUCT_INFINITY_LIVES = "InfinityLives";
	public const int GS_PRODUCT_MOVES_ID = 5;
    public const int GS_PRODUCT_RAKES_ID = 6;
    public const int GS_PRODUCT_SWITCHERS_ID = 7;
    public const int GS_PRODUCT_BOOSTER_TWO_BOMBS_ID = 8;
	public const int GS_PRODUCT_BOOSTER_LIGHTING_ID = 9;
	public const int GS_PRODUCT_BOOSTER_DYNAMITE_AND_LIGHTING_ID = 10;
    public const int GS_PRODUCT_BOOSTER_HAMMER_ID = 11;
	public const int GS_PRODUCT_FOOD_ID = 12;
	public const int GS_PRODUCT_MATERIALS_ID = 13;
	public const int GS_PRODUCT_TIMEBOOSTER_ID = 14;
    public const int GS_PRODUCT_FOODCART_ID = 15;
    public const int GS_PRODUCT_BOOSTER_CROSS_ROCKET_ID = 17;
    public const int GS_PRODUCT_BOOSTER_GLOVE_ID = 20;

	public const int GS_PROGRESS_STATUS_SUCCESS = 1;
	public const int GS_PROGRESS_STATUS_FAILURE = 2;
	public const int GS_PROGRESS_STATUS_ABORT = 3;

	/// <summary>
	/// Level type ids returned by GetLevelTypeId; the same kind of level uses a different number as
	/// a movement source (main is 8 here but 1 in GS_MOVEMENT_SOURCE_TYPE_MAIN_LEVEL).
	/// </summary>
	public const int GS_LEVEL_TYPE_ID_MAIN = 8;
	public const int GS_LEVEL_TYPE_ID_ANIMAL = 9;
	public const int GS_LEVEL_TYPE_ID_TRAINING = 10;
	public const int GS_LEVEL_TYPE_ID_BUSSINES = 11;
	 
	/// <summary>
	/// Numbers only four booster types, 1 to 4, and returns 0 for every other BoosterType. These
	/// are not the product ids: Hammer is 4 here but GS_PRODUCT_BOOSTER_HAMMER_ID is 11.
	/// </summary>
	public static int GetBoosterId(BoosterType type)
	{
		switch (type)
		{
			case BoosterType.TwoBombs: return 1;
			case BoosterType.Lightning: return 2;
			case BoosterType.DynamiteAndLightning: return 3;
			case BoosterType.Hammer: return 4;
			default: return 0;
		}
	}

	/// <summary>
	/// Maps each BUY_IAP_SOURCE_ID_* string to a zero-based index. It is created by the first
	/// GetSourceIDInt call that gets a non-empty key and is kept for later calls.
	/// </summary>
	private static Dictionary<string, int> _sourceInt;

	/// <summary>
	/// Converts a purchase-source string into its *_INT number in two steps: the dictionary gives a
	/// zero-based index, then the switch turns that index into the constant. For example, "shop"
	/// gives index 1, which returns BUY_IAP_SOURCE_ID_SHOP_INT, 2. A null, empty or unknown key
	/// returns -1.
	/// </summary>
	public static int GetSourceIDInt(string key)
	{
		// A null or empty key skips both the dictionary build and the lookup and goes straight to
		// -1, so TryGetValue is never called with null.
		if (!string.IsNullOrEmpty(key))
		{

		// The initial capacity of 13 matches the thirteen entries. The keys are compared with the
		// default ordinal, case-sensitive string comparer, so "Shop" does not match "shop".
		if (_sourceInt == null)
		{
			_sourceInt = new Dictionary<string, int>(13) {
				{ BUY_IAP_SOURCE_ID_BUSINESS, 0},
				{ BUY_IAP_SOURCE_ID_SHOP, 1},
				{ BUY_IAP_SOURCE_ID_CUSTOMIZATION, 2},
				{ BUY_IAP_SOURCE_ID_GET_MORE_LIVES, 3},
				{ BUY_IAP_SOURCE_ID_PANDA_BANK, 4},
				{ BUY_IAP_SOURCE_ID_SPEED_UP, 5},
				{ BUY_IAP_SOURCE_ID_BUY_BOOSTERS_BEFORE_MATCH3, 6},
				{ BUY_IAP_SOURCE_ID_BUY_BOOSTERS_HAMMER, 7},
				{ BUY_IAP_SOURCE_ID_BUY_BOOSTERS_AFTER_FAIL, 8},
				{ BUY_IAP_SOURCE_ID_OUT_OF_MOVES, 9},
				{ BUY_IAP_SOURCE_ID_BALOONS_FAIL, 10 },
				{ BUY_IAP_SOURCE_ID_NOOB_HELP, 11 },
                { BUY_IAP_SOURCE_ID_TIMED_UP, 12 },
            };
		}
		
		int result;
		// Each index from 0 to 12 maps to the *_INT constant one higher. An index without a case
		// would fall through to -1.
		if (_sourceInt.TryGetValue(key, out result))
		{
			switch (result)
			{
				case 0:
					return BUY_IAP_SOURCE_ID_BUSINESS_INT;
				case 1:
					return BUY_IAP_SOURCE_ID_SHOP_INT;
				case 2:
					return BUY_IAP_SOURCE_ID_CUSTOMIZATION_INT;
				case 3:
					return BUY_IAP_SOURCE_ID_GET_MORE_LIVES_INT;
				case 4:
					return BUY_IAP_SOURCE_ID_PANDA_BANK_INT;
				case 5:
					return BUY_IAP_SOURCE_ID_SPEED_UP_INT;
				case 6:
					return BUY_IAP_SOURCE_ID_BUY_BOOSTERS_BEFORE_MATCH3_INT;
				case 7:
					return BUY_IAP_SOURCE_ID_BUY_BOOSTERS_HAMMER_INT;
				case 8:
					return BUY_IAP_SOURCE_ID_BUY_BOOSTERS_AFTER_FAIL_INT;
				case 9:
					return BUY_IAP_SOURCE_ID_OUT_OF_MOVES_INT;
				case 10:
					return BUY_IAP_SOURCE_ID_BALOONS_FAIL_INT;
				case 11:
					return BUY_IAP_SOURCE_ID_NOOB_HELP_INT;
                case 12:
                    return BUY_IAP_SOURCE_ID_TIMED_UP_INT;
            }
		}
		}
		return -1;
	}

	/// <summary>
	/// Reports "HotDogBus" under the product name GS_PRODUCT_FOODCART ("FoodCart") and passes any
	/// other name, including null, back unchanged.
	/// </summary>
	public static string GetBusinessName(string name)
	{
		if (name == "HotDogBus") {
            name = GS_PRODUCT_FOODCART;
		}
		return name;
	}

	/// <summary>
	/// Classifies a reward by its runtime type and returns its product id and name: coins give (1,
	/// "Coins"), boosters are delegated to GetProductByBooster, and the three lives reward types
	/// give (2, "Lives"). Any other type, or null (for which every is test is false), gives (0,
	/// empty string).
	/// </summary>
	public static KeyValuePair<int, string> GetProductByReward(BaseReward reward)
	{
		int productID = 0;
		string productName = string.Empty;
		if (reward is CoinsReward) {
            productID = AnalyticsConstants.GS_PRODUCT_GOLD_ID;
			productName = AnalyticsConstants.GS_PRODUCT_GOLD;
		}
		else if (reward is BoosterReward) {
			BoosterReward _booster = reward as BoosterReward;
			// A booster type that GetProductByBooster does not handle also comes back as (0, empty
			// string).
			KeyValuePair<int, string> product = GetProductByBooster(_booster.GetBoosterType());
			productID = product.Key;
			productName = product.Value;
		}
		else if (reward is LivesRefillReward || reward is OneLiveRefillReward || reward is UnlimitedLivesReward) {
            productID = AnalyticsConstants.GS_PRODUCT_LIVES_ID;
            productName = AnalyticsConstants.GS_PRODUCT_LIVES;
        }
		return new KeyValuePair<int, string>(productID, productName);
	}

	/// <summary>
	/// Classifies the reward the same way as GetProductByReward, but pairs the product id with the
	/// player's current balance of that product, read from GameController.Instance at the moment of
	/// the call, so calling it before or after the reward is granted changes the number reported.
	/// An unmatched or null reward gives (0, 0) without touching GameController.
	/// </summary>
	public static KeyValuePair<int, int> GetProductBalanceByReward(BaseReward reward)
	{
		int productID = 0;
		int productBalance = 0;
		if (reward is CoinsReward) {
			productID = AnalyticsConstants.GS_PRODUCT_GOLD_ID;
			productBalance = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
		}
		else if (reward is BoosterReward) {
			BoosterReward _booster = reward as BoosterReward;
			productID = GetProductByBooster(_booster.GetBoosterType()).Key;
			// The balance is looked up by the booster type even when that type maps to product id
			// 0.
			productBalance = GameController.Instance.GetBoosterCount(_booster.GetBoosterType());
		}
		else if (reward is LivesRefillReward || reward is OneLiveRefillReward || reward is UnlimitedLivesReward) {
            // All three lives reward types report the heart count from GetHearts, including
            // unlimited lives.
            productID = AnalyticsConstants.GS_PRODUCT_LIVES_ID;
			productBalance = GameController.Instance.GetHearts();
		}
		return new KeyValuePair<int, int>(productID, productBalance);
	}

	/// <summary>
	/// Additional levels map to 2, Training to 16 and Business to 17; every other Match3Type falls
	/// to the main-level value, 1.
	/// </summary>
	public static int GetMovementSourceId(Match3Engine.Match3Type type)
	{
		switch (type)
		{
			case Match3Engine.Match3Type.Additional: return GS_MOVEMENT_SOURCE_TYPE_ANIMAL_LEVEL;
			case Match3Engine.Match3Type.Training: return GS_MOVEMENT_SOURCE_TYPE_TRAINING_LEVEL;
			case Match3Engine.Match3Type.Business: return GS_MOVEMENT_SOURCE_TYPE_BUSSINES_LEVEL;
			default: return GS_MOVEMENT_SOURCE_TYPE_MAIN_LEVEL;
		}
	}

	/// <summary>
	/// Six booster types have products; for example Glove gives (20, "BoosterGlove"). Every other
	/// BoosterType leaves the defaults and returns (0, empty string).
	/// </summary>
	public static KeyValuePair<int, string> GetProductByBooster(BoosterType boosterType)
	{
		int productID = 0;
		string productName = string.Empty;
		switch (boosterType)
		{
			case BoosterType.Hammer:
				productID = GS_PRODUCT_BOOSTER_HAMMER_ID;
				productName = GS_PRODUCT_BOOSTER_HAMMER;
				break;
			case BoosterType.TwoBombs:
				productID = GS_PRODUCT_BOOSTER_TWO_BOMBS_ID;
				productName = GS_PRODUCT_BOOSTER_TWO_BOMBS;
				break;
			case BoosterType.Lightning:
				productID = GS_PRODUCT_BOOSTER_LIGHTING_ID;
				productName = GS_PRODUCT_BOOSTER_LIGHTING;
				break;
			case BoosterType.DynamiteAndLightning:
				productID = GS_PRODUCT_BOOSTER_DYNAMITE_AND_LIGHTING_ID;
				productName = GS_PRODUCT_BOOSTER_DYNAMITE_AND_LIGHTING;
				break;
			case BoosterType.CrossRocket:
				productID = GS_PRODUCT_BOOSTER_CROSS_ROCKET_ID;
				productName = GS_PRODUCT_BOOSTER_CROSS_ROCKET;
				break;
			case BoosterType.Glove:
				productID = GS_PRODUCT_BOOSTER_GLOVE_ID;
				productName = GS_PRODUCT_BOOSTER_GLOVE;
				break;
			default: break;
		}
		return new KeyValuePair<int, string>(productID, productName);
	}

	/// <summary>
	/// Coins and Stars map to fixed products. Every other currency is reported by its own enum
	/// number and name.
	/// </summary>
	public static KeyValuePair<int, string> GetProductByCurrency(SoftCurrencyType type)
	{
		int productID = 0;
		string productName = string.Empty;
		switch (type)
		{
			case SoftCurrencyType.Coins:
				productID = AnalyticsConstants.GS_PRODUCT_GOLD_ID;
				productName = AnalyticsConstants.GS_PRODUCT_GOLD;
				break;
			case SoftCurrencyType.Stars: // reported as the Keys product (quest prices; see UINotEnoughKeysWindow)
				productID = AnalyticsConstants.GS_PRODUCT_KEYS_ID;
				productName = AnalyticsConstants.GS_PRODUCT_KEYS;
				break;
			default:
				// The enum's integer value is reused as the product id, so it can coincide with an
				// unrelated GS_PRODUCT_*_ID number.
				productID = (int)type;
				productName = type.ToString();
				break;
		}
		return new KeyValuePair<int, string>(productID, productName);
	}

	/// <summary>
	/// Uses the same Match3Type split as GetMovementSourceId but returns level type ids: Additional
	/// 9, Training 10, Business 11, and anything else 8.
	/// </summary>
	public static int GetLevelTypeId(Match3Engine.Match3Type type)
	{
		switch (type)
		{
			case Match3Engine.Match3Type.Additional: return GS_LEVEL_TYPE_ID_ANIMAL;
			case Match3Engine.Match3Type.Training: return GS_LEVEL_TYPE_ID_TRAINING;
			case Match3Engine.Match3Type.Business: return GS_LEVEL_TYPE_ID_BUSSINES;
			default: return GS_LEVEL_TYPE_ID_MAIN;
		}
	}

	/// <summary>
	/// A read-only property, not a method, despite its Get prefix; it always returns
	/// GS_LEVEL_TYPE_ID_MAIN, 8.
	/// </summary>
	public static int GetNetworkID { get { return AnalyticsConstants.GS_LEVEL_TYPE_ID_MAIN; } }
}
