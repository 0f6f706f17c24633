/// <summary>
/// Loading mode for resource bundles: localized resource-loading texts, with progress taken from
/// SceneLoader's bundle loading. The progress text is that fraction as a whole percent after a tab,
/// e.g. 0.5 gives 50.
/// </summary>
public class ResourcesLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.ResourcesLoading", "Common");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.ResourcesLoading...", "Common");
    }

    public override float GetProgressValue()
    {
        return MonoSingleton<SceneLoader>.Instance.GetBundlesLoadingProgressValue();
    }

    public override string GetProgressText()
    {
        int size = MonoSingleton<SceneLoader>.Instance.GetBundlesTotalSize();
        float progress = MonoSingleton<SceneLoader>.Instance.GetBundlesLoadingProgressValue();
        return string.Format("\t{0:P0}", progress);
    }
}
