/// <summary>
/// General loading mode: localized "Loading" texts, progress read from SceneLoader's static
/// scene-loading value, and an always-empty progress text.
/// </summary>
public class DefaultLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.Loading", "Common");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.Loading...", "Common");
    }

    public override float GetProgressValue()
    {
        return SceneLoader.GetSceneLoadingProgressValue();
    }

    public override string GetProgressText()
    {
        return string.Empty;
    }
}
