/// <summary>
/// Loading mode for locations: localized location-loading texts, with progress taken from
/// GameController's Locations. The progress text is that fraction as a whole percent after a tab,
/// e.g. 0.456 gives a tab and then 46 with the culture's percent sign.
/// </summary>
public class LocationsLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.LocationsLoading", "Common");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.LocationsLoading...", "Common");
    }

    public override float GetProgressValue()
    {
        return MonoSingleton<GameController>.Instance.Locations.GetLoadingProgressValue();
    }

    public override string GetProgressText()
    {
        int size = MonoSingleton<GameController>.Instance.Locations.GetBundlesTotalSize();
        float progress = MonoSingleton<GameController>.Instance.Locations.GetLoadingProgressValue();
        return string.Format("\t{0:P0}", progress);
    }
}
