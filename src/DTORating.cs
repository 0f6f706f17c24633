/*
 * Analytics payload for a rating change. The caller sets actionId and pointsCount, and the
 * constructor takes a snapshot of the rating currency balance, the progress values copied into
 * ratingLevel and levelId, a depositor flag and a bundle version string.
 */
using Assets.Scripts.Core;

public class DTORating
{
    public const string EVENT_NAME = "ZooRating";

    public const string PARAM_POINTS_COUNT = "points_count";
    public const string PARAM_POINTS_BALANCE = "points_balance";
    public const string PARAM_RATING_LEVEL = "rating_level";

    public string actionId;
    public int pointsCount;
    public readonly int pointsBalance;
    public readonly int ratingLevel;
    public readonly int levelId;
    public readonly int isClientDepositor;
    public readonly string bundleVersion;

    public DTORating()
    {
        pointsBalance = MonoSingleton<StorageController>.Instance.Progress.GetCurrency(SoftCurrencyType.Rating);
        ratingLevel = MonoSingleton<StorageController>.Instance.Progress.rt;
        levelId = MonoSingleton<StorageController>.Instance.Progress.Match3Level;
        // Stored as 1 or 0 rather than as a bool.
        isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor() ? 1 : 0;
        var settingsBundle = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles["settings"];
        int minorVersion = settingsBundle.version;
        int majorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        // Major version comes from general settings and minor from the "settings" server bundle,
        // so major 2 with bundle version 15 gives "2.15". The dictionary indexer throws if no
        // "settings" bundle is present.
        bundleVersion = string.Format("{0}.{1}", majorVersion, minorVersion);
    }
}
