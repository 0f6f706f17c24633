/*
 * Network constants: API operation names, path pieces, auth scheme names and limits. It also
 * offers small helpers for the server key bytes, the base URL from general settings, and the
 * platform strings.
 */
using System.Text;

public static class ConstantsNetwork
{
    /// <summary>
    /// The prefix joined before an operation name, such as "api/?op=" followed by "state.load".
    /// </summary>
    public const string ADD_API_REQUEST = "api/?op=";

    public const string BUNDLES = "bundles";
    public const string GET_SAVES = "state.load";
    public const string UPLOAD_SAVES = "state.save";
    public const string CHECK = "state.check_v2";
    public const string EVENTS = "events.list.authorize";
    public const string BUNDLES_LOAD = "bundles_v2/";
    public const string BUNDLES_PATH = "v2-bundles/";
    public const string NEW_API_REQUEST = "v2/";
    public const string SPECIAL_OFFERS = "offers.list";
    public const string VERSIONS = "versions";
    public const string FB_NOTIFICATIONS = "notifications.enqueue";
    public const string LINK_LOGIN = "link.login";
    public const string LINK_SERVICE = "link.service";
    public const string TRACK_EVENT = "track";
    public const string TRACK_DEPOSIT = "track.deposit";
    public const string PURCHASE_VERIFICATION = "purchase.verification";
    public const string TRACK_OFFLINE = "track.offline";
    public const string TRACK_BRAREDEX_OFFLINE = "track.backoffice";
    /// <summary>
    /// Sent as "version" in every OfflineEventsPackDTO.
    /// </summary>
    public const int BACKOFFICE_VERSION = 3;
    public const string GIFTS_INCOMING = "gifts.list";
    public const string GIFTS_SEND = "gifts.send";
    public const string GIFTS_ACCEPT = "gifts.accept";

    #region Deprecated. Use TournamentGameServer

    [System.Obsolete("Use TournamentGameServer")]
    public const string TOURNAMENTS_GET_TOURNAMENTS = "tournament.list";
    [System.Obsolete("Use TournamentGameServer")]
    public const string TOURNAMENT_LEADER_BOARD = "tournament.lb";
    [System.Obsolete("Use TournamentGameServer")]
    public const string TOURNAMENT_SCORE = "tournament.score";
    [System.Obsolete("Use TournamentGameServer")]
    public const string TOURNAMENT_SCORE_BY_ID = "tournament.score_by_id";
    [System.Obsolete("Use TournamentGameServer")]
    public const string TOURNAMENT_FINISH = "tournament.finish";
    [System.Obsolete("Use TournamentGameServer")]
    public const string TOURNAMENT_CUP_LB = "tournament.cuplb";
    [System.Obsolete("Use TournamentGameServer")]
    public const string TOURNAMENT_CUP_LB_BY_KEY = "tournament.cuplb-by-key";

    #endregion
    
    /// <summary>
    /// Holds the same value as EVENTS.
    /// </summary>
    public const string GET_EVENTS = "events.list.authorize";

    private const string SKEY = "YOUR_SERVER_KEY";
    private static byte[] _sKeyBytes = null;

    /// <summary>
    /// The key is encoded to UTF-8 once and then cached. Every caller gets the same array instance,
    /// so a change to it by one caller shows for all.
    /// </summary>
    public static byte[] GetServerKeyBytes()
    {
        if (_sKeyBytes == null)
        {
            _sKeyBytes = Encoding.UTF8.GetBytes(SKEY);
        }
        return _sKeyBytes;
    }

    /// <summary>
    /// Reads the URL from general settings on each call; it is not cached.
    /// </summary>
    public static string GetBaseURL()
    {
        return ResourceManager.GetGeneralSettings().GetBaseURL();
    }

    /// <summary>
    /// Both the bundle type and the platform type return a fixed "android", whatever the running
    /// platform.
    /// </summary>
    public static string GetBundleType()
    {
        return "android";
    }

    public static string GetPlatformType()
    {
        return "android";
    }

    public const int AUTO_CHECKER_DEFAULT_INTERVAL = 20;

    public const int MAX_SERVER_TIME_SPAN = 1800;

    public const string FACEBOOK_AUTH = "Facebook";
    public const string BEARER_AUTH = "Bearer";
    /// <summary>
    /// "Session" matches the prefix that GetAuthorizationString puts on session headers.
    /// </summary>
    public const string SESSION_AUTH = "Session";
}
