/// <summary>
/// String values are the keys passed to window lookups such as GetWindow&lt;T&gt;(name). Changing a
/// value changes which window is found. Renaming a constant does not.
/// </summary>
public class UIConstants
{
    /// <summary>
    /// The pixels per unit that UIImageWithAnchor scales sprite pivots to.
    /// </summary>
    public const int REFERENCE_PIXELS_PER_UNIT = 100;

    /// <summary>
    /// Values do not always follow the constant names. For example, WINDOW_MATCH3_GAME_UI is
    /// "Match3Window" and WINDOW_SHARE is "ZooShareWindow", so look up by value, not by constant
    /// name.
    /// </summary>
    public const string WINDOW_UI_ROOT = "UIRoot";
    /// <summary>
    /// Being const, each value is copied into the code that uses it at compile time, so code built
    /// against an older copy of this class keeps the old string until it is rebuilt.
    /// </summary>
    public const string WINDOW_SCENE_LOADING_SCREEN = "SceneLoadingScreen";
    public const string WINDOW_BUNDLES_LOADING_SCREEN = "BundlesLoadingScreen";
    public const string WINDOW_START_SCREEN = "StartScreen";
    public const string WINDOW_GAME_FUE = "GameFUE";
    /// <summary>
    /// The value spells BackGround with a capital G, and a key written with any other casing is a
    /// different string.
    /// </summary>
    public const string WINDOW_MATCH3_BACKGROUND = "Match3BackGroundWindow";
    public const string WINDOW_GAME_UI = "GameUI";
    public const string WINDOW_MATCH3_GAME_UI = "Match3Window";
    public const string WINDOW_MAIN_MENU_PANEL = "MainMenuPanel";
    public const string WINDOW_JOURNAL = "Journal";
    public const string WINDOW_ANIMAL_AREA = "AnimalArea";
    /// <summary>
    /// The words in this value come in the opposite order from the constant name: Match3 first,
    /// then Start.
    /// </summary>
    public const string WINDOW_STARTMATCH3 = "Match3StartWindow";
    public const string WINDOW_CHARACTER_DIALOGUE = "CharacterDialogue";
    public const string WINDOW_CUSTOMIZE_BUILDING = "CustomizeBuilding";
    public const string WINDOW_CUSTOMIZE_BUILDING_SHOP = "CustomizeBuildingShop";
    public const string WINDOW_BUILD = "BuildWindow";
    /// <summary>
    /// The value is plural, TasksForLevel, while the constant name says TASK.
    /// </summary>
    public const string WINDOW_TASK_FOR_LEVEL = "TasksForLevel";
    public const string WINDOW_TASK_PANEL = "TaskPanel";
    /// <summary>
    /// The value reverses the constant's word order and reads LevelComplete.
    /// </summary>
    public const string WINDOW_COMPLETE_LEVEL = "LevelComplete";
    public const string WINDOW_NOT_ENOUGH_KEYS = "NotEnoughKeys";
    public const string WINDOW_OUT_OF_MOVES = "OutOfMoves";
    public const string WINDOW_LIZARD_RUN_AWAY = "LizardRunAway";
    public const string WINDOW_TIME_UP = "TimeUp";
    /// <summary>
    /// This value ends in PopUp even though the constant carries the WINDOW_ prefix, so the prefix
    /// does not show how a value ends.
    /// </summary>
    public const string WINDOW_QUIT_MATCH3 = "QuitMatch3PopUp";
    public const string WINDOW_TRY_LEVEL_AGAIN = "TryLevelAgain";
    public const string WINDOW_BUY_BOOSTER = "BuyBooster";
    public const string WINDOW_SETTINGS = "Settings";
    public const string WINDOW_BOOSTER_UNLOCKED = "BoosterUnlocked";
    /// <summary>
    /// This short value shares nothing with the constant name past the first letters, so search by
    /// the value string when tracing where it is used.
    /// </summary>
    public const string WINDOW_FACEBOOK_BACKGROUND = "BackForFb";
    public const string WINDOW_WAIT_BACKGROUND = "WaitBackground";
    public const string WINDOW_NOOB_HELP = "NoobHelp";
    public const string WINDOW_SHARE = "ZooShareWindow";
    public const string WINDOW_MATCH3_SHARE = "Match3ShareWindow";
    public const string WINDOW_MATCH3_FB_SHARE = "Match3FBSharingWindow";
    public const string WINDOW_MATCH3_EVENT_PANEL = "Match3EventPanel";
    public const string WINDOW_INVITE_FRIENDS_FB_SHARING = "InviteFriendsFBSharingWindow";
    public const string WINDOW_LANGUAGE = "LanguageWindow";
    public const string WINDOW_SUPPORT = "SupportWindow";
    /// <summary>
    /// The constant name is plural, but the value is the singular TeamWindow.
    /// </summary>
    public const string WINDOW_TEAMS = "TeamWindow";
    /// <summary>
    /// Both Seamless values put Animal after Seamless, a word the constant names leave out.
    /// </summary>
    public const string WINDOW_SEAMLESS_OUT_OF_MOVES = "SeamlessAnimalOutOfMovesWindow";
    public const string WINDOW_SEAMLESS_QUIT_MATCH3 = "SeamlessAnimalQuitMatch3Window";
    public const string WINDOW_CHAMPIONS_TOURNAMENT_BATTLE = "ChampionsTournamentBattleWindow";

    /// <summary>
    /// POPUP_HINT's value also appears as a literal in ReliableTimeUtility, so changing it here
    /// leaves that lookup on the old name.
    /// </summary>
    public const string POPUP_DEFAULT = "DefaultPopup";
    public const string POPUP_SPEED_UP = "SpeedUpPopup";
    public const string POPUP_BANK = "BankPopup";
    public const string POPUP_USER_INPUT = "UserInput";
    public const string POPUP_USER_NAME_INPUT = "UserNameInput";
    public const string POPUP_LIVES = "LivesPopup";
    /// <summary>
    /// The value GetMoreLives has no Popup suffix, unlike most values in this group.
    /// </summary>
    public const string POPUP_MORE_LIVES = "GetMoreLives";
    public const string POPUP_SEND_LIVES = "SendLivesPopup";
    public const string POPUP_ASK_LIVES = "AskLivesPopup";
    public const string POPUP_INVITE = "InvitePopup";
    /// <summary>
    /// The value FacebookSignIn is spelled out and says SignIn, while the constant name says
    /// FB_LOGIN.
    /// </summary>
    public const string POPUP_FB_LOGIN = "FacebookSignIn";
    /// <summary>
    /// The constant says REQUESTS, but the value names a lives inbox.
    /// </summary>
    public const string POPUP_REQUESTS = "LivesInboxPopup";
    public const string POPUP_LIVES_FULL = "LivesFullPopup";
    public const string POPUP_RECEIVE_KEYS = "ReceiveKeys";
    public const string POPUP_RECEIVE_CURRENCY = "ReceiveCurrencyPopup";
    /// <summary>
    /// This value is LostConnection with no suffix. POPUP_CHECK_CONNECTION's value starts with
    /// LostConnectionPopup, so the two do not share a prefix.
    /// </summary>
    public const string POPUP_LOST_CONNECTION = "LostConnection";
    /// <summary>
    /// Dotted values are used verbatim as names, the same as the plain ones.
    /// </summary>
    public const string POPUP_CHECK_CONNECTION = "LostConnectionPopup.CheckConnection";
    public const string POPUP_FUE = "FUE";
    public const string POPUP_MATCH3_FUE = "Match3FUE";
    /// <summary>
    /// A POPUP_ constant whose value ends in Window. The suffix of a value does not tell which
    /// group it belongs to.
    /// </summary>
    public const string POPUP_SAVES_RESOLVER = "SavesResolverWindow";
    public const string POPUP_MATCH3_ALICE = "Match3Alice";
    public const string POPUP_AREA_REWARD = "AreaRewardPopup";
    public const string POPUP_ADVERTISEMENT = "AdvertisementPopup";
    public const string POPUP_INVITE_FRIENDS = "InviteFriendsPopup";
    public const string POPUP_QUIT_GAME = "QuitGamePopup";
    public const string POPUP_UPDATE_GAME = "UpdatePopup";
    public const string POPUP_MAX_MATCH3_LEVEL = "MaxMatch3LevelPopup";
    public const string POPUP_THANKS_FOR_PURCHASE = "ThanksForPurchasePopup";
    public const string POPUP_RATE_US = "RateUsPopup";
    public const string POPUP_FOLLOW_US = "FollowUsPopup";
    public const string POPUP_COPY_ID = "CopyIDPopup";
    public const string POPUP_MISSING_N_DAYS = "MissingForNDaysPopup";
    public const string POPUP_DAY_COMPLETE = "DayCompletedRewardPopup";
    public const string POPUP_CHAPTER_COMPLETE = "ChapterCompletedRewardPopup";
    public const string POPUP_MAIL = "MailPopup";
    public const string POPUP_ASK_ADS = "AskAdsPopup";
    public const string POPUP_ASK_MOVE_BUSINESS = "AskForMoveBusinessPopup";
    public const string POPUP_PUSH_ENABLE = "PushEnablePopup";
    public const string POPUP_DAILY_BONUS = "DailyBonusPopup";
    public const string POPUP_SERVICE = "ServicePopup";
    public const string POPUP_SERVICE_DOWNLOAD = "ServiceDownloadPopup";
    public const string POPUP_SERVICE_PRIVACY_POLICY = "ServicePrivacyPolicyPopup";
    public const string POPUP_REWARD = "RewardPopup";
    public const string POPUP_REWARD_WITH_FLIGHT = "RewardPopupWithFlight";
    public const string POPUP_TOURNAMENT_HELPER = "TournamentHelperPopup";
    public const string POPUP_TOURNAMENT_RESULT = "TournamentResultPopup";
    public const string POPUP_INFINITY_LEVELS = "InfinityLevelsPopup";
    public const string POPUP_PIGGY_BANK = "PiggyBankPopup";
    public const string POPUP_PIGGY_BANVELRANIX = "PiggyBanvelraNixPopup";
    public const string POPUP_PIGGY_BANK_HELPER = "PiggyBankHelperPopup";
    public const string POPUP_PIGGY_BANK_CONFIRM = "PiggyBankConfirmPopup";
    public const string POPUP_REWARD_TOOLTIP = "RewardTooltip";
    public const string POPUP_CHEST_EVENT_REWARD_TOOLTIP = "ChestEventRewardTooltip";
    public const string POPUP_ARROW_TOOLTIP = "ArrowTooltip";
    /// <summary>
    /// The value repeats the word Chest, before and after Popup.
    /// </summary>
    public const string POPUP_CHEST = "ChestPopupChests";
    public const string POPUP_HINT = "HintPopup";
    public const string POPUP_COMING_SOON = "ComingSoonPopup";
    public const string POPUP_TEAM_SEARCH = "TeamSearchPopup";
    public const string POPUP_TEAM_CREATE = "TeamCreatePopup";
    public const string POPUP_TEAM_BADGE_SELECTION = "TeamBadgeSelectionPopup";
    public const string POPUP_TEAM_EDIT = "TeamEditPopup";
    public const string POPUP_TEAM_INFO = "TeamInfoPopup";
    /// <summary>
    /// The leave and invite values both put Service before Popup, which TEAM_SEARCH, TEAM_CREATE
    /// and the other team values here do not.
    /// </summary>
    public const string POPUP_TEAM_LEAVE = "TeamLeaveServicePopup";
    public const string POPUP_TEAM_INVITE = "TeamInviteServicePopup";
    public const string POPUP_GAME_UPDATE_REWARD = "GameUpdateRewardPopup";
    /// <summary>
    /// This value ends in Main_Window with an underscore. No other value in this class contains an
    /// underscore.
    /// </summary>
    public const string POPUP_HALLOWEEN_2019 = "HalloweenDay2019Main_Window";
    public const string POPUP_SCENE_NAVIGATION = "SceneNavigationPopup";
    /// <summary>
    /// The part before the dot equals POPUP_REFERRALS_POPUP's value, but the full dotted string is
    /// a separate key from ReferralsPopup.
    /// </summary>
    public const string POPUP_REFERRALS_SHARE_LINK_DISABLED = "ReferralsPopup.ShareLinkDisabled";
    public const string POPUP_REFERRALS_POPUP = "ReferralsPopup";
    /// <summary>
    /// A POPUP_ constant whose value ends in MainWindow rather than Popup.
    /// </summary>
    public const string POPUP_WINTER_SEASON = "WinterSeasonMainWindow";
    public const string POPUP_TOURNAMENT_CUP = "TournamentCupPopup";
    /// <summary>
    /// The LOSE constant's value ends in Window, and the LEADERBOARD value below has no suffix at
    /// all.
    /// </summary>
    public const string POPUP_CHAMPIONS_TOURNAMENT_LOSE = "ChampionsTournamentLoseWindow";
    public const string POPUP_CHAMPIONS_TOURNAMENT_LEADERBOARD = "ChampionsTournamentLeaderboard";

    /// <summary>
    /// These are tuning values rather than window names.
    /// </summary>
    public const int MISSING_N_DAYS_FREQUENCY = 3;
    /// <summary>
    /// This is an alpha in the 0 to 1 range, so 0.5 draws at half opacity.
    /// </summary>
    public const float NOT_INTERACTABLE_ALPHA = 0.5f;
    public const float QUEUE_OPEN_DELAY = 0.5f;
    public const int MOVE_ALERT_LIMIT = 5;

    /// <summary>
    /// These names are separate from WINDOW_SCENE_LOADING_SCREEN and WINDOW_BUNDLES_LOADING_SCREEN.
    /// </summary>
    public const string LOADING_SCREEN = "LoadingScreen";
    public const string FIRST_LOADING_SCREEN = "FirstLoadingScreen";
}
