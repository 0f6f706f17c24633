/*
 * Builds a profile record for one of the action constants, reading depositor status, bundle
 * version string, rating level and team data in the base constructor; the cup overload adds cup
 * name, rank and points.
 */
using Assets.Scripts.Core;

public class DTOTrackProfile
{
    public const string ACTION_OPEN = "Open";
    public const string ACTION_CUP_TAP = "Cup_tap";
    public const string ACTION_CUP_RECEIVED = "Cup_received";
    public const string ACTION_CUP_UPGRADE = "Cup_upgrade";
    public const string ACTION_REWARD_RECEIVED = "Reward_received";
    public string action;
    public int userRating;
    /// <summary>
    /// Stays "none" unless the cup constructor replaces it.
    /// </summary>
    public string cupName = "none";
    public int userTeam;
    public int teamRating;
    public int cupRank;
    public int cupProgress;
    public int isClientDepositor;
    public string bundleVersion;


    public DTOTrackProfile(string action)
    {
        this.action = action;
        isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor() ? 1 : 0;
        var bundleParams = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles["settings"];
        var bundleVersion = bundleParams.version;
        var majorBundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        this.bundleVersion = string.Format("{0}.{1}", majorBundleVersion, bundleVersion);
        userRating = MonoSingleton<GameController>.Instance.RatingController.CurrentLevel;
        var team = MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam;
        // With no current team, userTeam and teamRating fall back to 0.
        userTeam = team == null ? 0 : team.Id;
        teamRating = team == null ? 0 : team.Rating;
    }

    /// <summary>
    /// Chains to the action constructor first, so every shared field is read before the cup fields
    /// are set; without this overload, cupRank and cupProgress stay 0.
    /// </summary>
    public DTOTrackProfile(string action, string cupId, TournamentCup.CupProgress progress) : this(action)
    {
        cupName = cupId;
        cupRank = progress.rank;
        cupProgress = progress.collectedPoints;
    }
}
