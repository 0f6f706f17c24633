/*
 * Defines plain data objects for team, tournament and event analytics. Most team constructors take
 * a snapshot of global state at construction time: the current match-3 level, the depositor flag
 * from the IAP history as 1 or 0, and a bundle version built from the configured major version and
 * the version of the "settings" server bundle. Team fields are copied from the given TeamItem. Any
 * field a constructor leaves unset keeps its default until a caller assigns it. Classes without
 * constructors are filled entirely by their callers.
 */
using System;
using Assets.Scripts.Core;
using Teams;

/// <summary>
/// Sets every field from the team item and the current game state, including the team creation
/// price read from the teams controller.
/// </summary>
public class DTOCreateTeam
{
    public int levelId;
    public int isClientDepositor;
    public string bundleVersion;
    public int typeTeam;
    public int teamId;
    public int neededLevel;
    public int spentCreate;

    public DTOCreateTeam(TeamItem teamItem)
    {
        levelId = GameController.Instance.GetMatch3Level();
        isClientDepositor = StorageController.Instance.IAPHistory.IsDepositor() ? 1 : 0;
        var bundleInfo = AssetBundlesLoader.Instance.ServerBundlesStorage.Bundles["settings"];
        var tmpLevelVersion = bundleInfo.version;
        var configMajorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        // Joins the major version and the settings bundle version with a dot. For example, major 3
        // and bundle version 17 give "3.17". The constructors below repeat this step.
        bundleVersion = string.Format("{0}.{1}", configMajorVersion, tmpLevelVersion);
        typeTeam = (int)teamItem.Type;
        teamId = teamItem.Id;
        neededLevel = teamItem.MinLevel;
        spentCreate = GameController.Instance.TeamsController.CreateTeamPrice.value;
    }
}
/// <summary>
/// The string constants are the action and trigger values this class defines.
/// </summary>
public class DTOJoinTeam
{
    /// <summary>
    /// This static field is shared by every instance and defaults to GENERAL. The constructor does
    /// not copy it into triggeredBy.
    /// </summary>
    public static string triggeredByAction = GENERAL;
    public const string JOINED_TO_OPEN = "joined_to_open";
    public const string JOINED_TO_CLOSED = "joined_to_closed";
    public const string REJECTED_TO_CLOSED = "rejected_to_closed";
    public const string REQUESTED = "requested";
    public const string GENERAL = "general";
    public const string TOURNAMENT_WINDOW = "tournament_window";
    public const string INVITED_BY_FRIEND = "invited_by_friend";

    public int levelId;
    public string joinAction;
    public string triggeredBy;
    public int isClientDepositor;
    public string bundleVersion;
    public int typeTeam;
    public int teamId;
    public int raitingTeam;
    public int leaderUserId;
    public int members;

    /// <summary>
    /// Copies only the team facts and the bundle version. levelId, isClientDepositor, joinAction
    /// and triggeredBy keep their defaults here.
    /// </summary>
    public DTOJoinTeam(TeamItem teamItem)
    {
        var bundleInfo = AssetBundlesLoader.Instance.ServerBundlesStorage.Bundles["settings"];
        var tmpLevelVersion = bundleInfo.version;
        var configMajorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        bundleVersion = string.Format("{0}.{1}", configMajorVersion, tmpLevelVersion);
        typeTeam = (int)teamItem.Type;
        teamId = teamItem.Id;
        raitingTeam = teamItem.Rating;
        leaderUserId = teamItem.TeamCreaterId;
        members = teamItem.MembersCount;
    }
}
/// <summary>
/// quit is not set by the constructor. Every other field comes from the team item or the current
/// game state.
/// </summary>
public class DTOLeaveTeam
{
    public int teamId;
    public int quit;
    public int levelId;
    public int isClientDepositor;
    public string bundleVersion;
    public int typeTeam;
    public int raitingTeam;
    public int members;

    public DTOLeaveTeam(TeamItem teamItem)
    {
        teamId = teamItem.Id;
        levelId = GameController.Instance.GetMatch3Level();
        isClientDepositor = StorageController.Instance.IAPHistory.IsDepositor() ? 1 : 0;
        var bundleInfo = AssetBundlesLoader.Instance.ServerBundlesStorage.Bundles["settings"];
        var tmpLevelVersion = bundleInfo.version;
        var configMajorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        bundleVersion = string.Format("{0}.{1}", configMajorVersion, tmpLevelVersion);
        typeTeam = (int)teamItem.Type;
        raitingTeam = teamItem.Rating;
        members = teamItem.MembersCount;
    }
}
/// <summary>
/// Fills the same team and player fields as DTOLeaveTeam.
/// </summary>
public class DTOInviteFriendToTeam
{
    public int teamId;
    public int levelId;
    public int isClientDepositor;
    public string bundleVersion;
    public int typeTeam;
    public int raitingTeam;
    public int members;

    public DTOInviteFriendToTeam(TeamItem teamItem)
    {
        teamId = teamItem.Id;
        levelId = GameController.Instance.GetMatch3Level();
        isClientDepositor = StorageController.Instance.IAPHistory.IsDepositor() ? 1 : 0;
        var bundleInfo = AssetBundlesLoader.Instance.ServerBundlesStorage.Bundles["settings"];
        var tmpLevelVersion = bundleInfo.version;
        var configMajorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        bundleVersion = string.Format("{0}.{1}", configMajorVersion, tmpLevelVersion);
        typeTeam = (int)teamItem.Type;
        raitingTeam = teamItem.Rating;
        members = teamItem.MembersCount;
    }
}
/// <summary>
/// REQUEST_LIVES and HELP_LIVE are the action strings this class defines. The constructor sets
/// neither actionId nor memberUserId.
/// </summary>
public class DTORequestLives
{
    public int levelId;
    public string actionId;
    public int memberUserId;
    public int isClientDepositor;
    public string bundleVersion;
    public int typeTeam;
    public int teamId;
    public int raitingTeam;
    public int members;

    public const string REQUEST_LIVES = "request_lives";
    public const string HELP_LIVE = "help_live";

    public DTORequestLives(TeamItem teamItem)
    {
        levelId = GameController.Instance.GetMatch3Level();
        isClientDepositor = StorageController.Instance.IAPHistory.IsDepositor() ? 1 : 0;
        var bundleInfo = AssetBundlesLoader.Instance.ServerBundlesStorage.Bundles["settings"];
        var tmpLevelVersion = bundleInfo.version;
        var configMajorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        bundleVersion = string.Format("{0}.{1}", configMajorVersion, tmpLevelVersion);
        typeTeam = (int)teamItem.Type;
        teamId = teamItem.Id;
        raitingTeam = teamItem.Rating;
        members = teamItem.MembersCount;
    }
}
public class DTOTeamTournamentEnd
{
    public int levelId;
    public int isClientDepositor;
    public string bundleVersion;
    public int rank;
    public int pointsEarnedUser;
    public int pointsEarnedTeam;
    public string groupId;
    public int tournamentType;
    public int teamId;

    /// <summary>
    /// teamItem may be null. In that case teamId stays 0, while the level, depositor flag and
    /// bundle version are still filled.
    /// </summary>
    public DTOTeamTournamentEnd(TeamItem teamItem)
    {
        levelId = GameController.Instance.GetMatch3Level();
        isClientDepositor = StorageController.Instance.IAPHistory.IsDepositor() ? 1 : 0;
        var bundleInfo = AssetBundlesLoader.Instance.ServerBundlesStorage.Bundles["settings"];
        var tmpLevelVersion = bundleInfo.version;
        var configMajorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        bundleVersion = string.Format("{0}.{1}", configMajorVersion, tmpLevelVersion);
        if (teamItem != null)
        {
            teamId = teamItem.Id;
        }
    }
}
/// <summary>
/// These tournament classes inherit their shared fields from AnalyticsBaseParameters and add only
/// event-specific ones, all set by callers.
/// </summary>
public class DTOTournamentProgress : AnalyticsBaseParameters
{
    public int stage;
    public int teamId;
    public int amount;
    public string source;
}
public class DTOTournamentStageEnd : AnalyticsBaseParameters
{
    public int stage;
    public int teamId;
    public int amount;
    public int win;
    public int opponentTeamId;
}

public class DTOTournamentShowUp : AnalyticsBaseParameters
{
    public int isAuto;
    public int timeToEnd;
    public int cutscene;
    public string idTournament;
}

/// <summary>
/// Unlike the team classes, this one stores the depositor flag as a bool and names the version
/// field fullBundleVer. Its constructor takes no arguments.
/// </summary>
public class DTOTournamentEnd
{
    public int levelId;
    public bool isClientDepositor;
    public string fullBundleVer;
    public int rank;
    public int score;
    public string groupId;
    public int tournamentType;
    public string tournamentId;

    public DTOTournamentEnd()
    {
        levelId = GameController.Instance.GetMatch3Level();
        isClientDepositor = StorageController.Instance.IAPHistory.IsDepositor();
        var bundleInfo = AssetBundlesLoader.Instance.ServerBundlesStorage.Bundles["settings"];
        var tmpLevelVersion = bundleInfo.version;
        var configMajorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        fullBundleVer = string.Format("{0}.{1}", configMajorVersion, tmpLevelVersion);
    }
}
/// <summary>
/// Has no constructor, so every field keeps its default until the caller sets it.
/// </summary>
public class TrackTournamentData
{
    public int bundleVersion;
    public int levelVersion;
    public string ABGroupName;
    public Match3Engine.Match3Type type;
    public string key;
    public int levelId;
    public int levelMatId;
    public bool isTutorial;
    public bool completed;
    public string group_id_d;
    public string group_id_w;
    public string group_id_m;
    public string player_id;
    public int total_score;
    public int score_pre;
    public int score_rec;
    public int score_d;
    public int score_w;
    public int score_m;
    public int ranking_d;
    public int ranking_w;
    public int ranking_m;
    public bool winner_d;
    public bool winner_w;
    public bool winner_m;
    public int winner_d_rank;
    public int winner_w_rank;
    public int winner_m_rank;
    public string reward_id_d;
    public string reward_id_w;
    public string reward_id_m;
    public bool isDepositor;
    public int group_rank_d;
    public int group_rank_w;
    public int group_rank_m;
    public bool tour_fin_d;
    public bool tour_fin_w;
    public bool tour_fin_m;
    public string username;
    public bool tour_leaderb;
    public bool hint;
}
/// <summary>
/// Like the tournament classes, these carry only event-specific fields for callers to fill.
/// </summary>
public class DTOEventToyShop : AnalyticsBaseParameters
{
    public int toyId;
    public int toyCollected;
}
public class DTOTraining
{
    public string trainingId;
    public string actionId;
}
