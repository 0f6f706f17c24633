/*
 * Analytics payload for taps on the rating icon. The caller sets click to one of the click
 * constants, and the constructor records the match-3 level, a 1/0 depositor flag and the same
 * major.minor bundle version as DTORating.
 */
using Assets.Scripts.Core;

public class DTORatingIcon
{
    public const string EVENT_NAME = "ZooRatingIcon";
    public const string PARAM_CLICK = "click";
    public const string ICON_CLICK = "icon_click";
    public const string INFO_BUTTON_CLICK = "info_button_click";

    public string click;
    public readonly int levelId;
    public readonly int isClientDepositor;
    public readonly string bundleVersion;

    public DTORatingIcon()
    {
        levelId = MonoSingleton<StorageController>.Instance.Progress.Match3Level;
        isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor() ? 1 : 0;
        var settingsBundle = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles["settings"];
        int minorVersion = settingsBundle.version;
        int majorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        // Built as in DTORating: major 3 with settings bundle version 7 gives "3.7".
        bundleVersion = string.Format("{0}.{1}", majorVersion, minorVersion);
    }
}
