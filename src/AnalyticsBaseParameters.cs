/*
 * Records common analytics values when constructed: the current match-3 level, the depositor flag
 * as 1 or 0, and a bundle version. The version is the client major version, a dot, then the server
 * settings-bundle version; major 3 with server 12 gives "3.12".
 */
using Assets.Scripts.Core;

public class AnalyticsBaseParameters
{
    public int levelId;
    public int isClientDepositor;
    public string bundleVersion;
    
    public AnalyticsBaseParameters()
    {
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty);
        isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor() ? 1 : 0;
        
        var bundles = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles;
        var settingsBundle = bundles["settings"];
        
        var serverBundleVersion = settingsBundle.version;
        var clientMajorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        bundleVersion = string.Format("{0}.{1}", clientMajorVersion,serverBundleVersion);
    }
}
