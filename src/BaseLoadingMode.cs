/// <summary>
/// Abstract supplier of loading-screen start and end texts, a progress value and a progress text
/// for one loading source.
/// </summary>
public abstract class BaseLoadingMode
{
    public abstract string GetLoadingStartAnimationText();
    public abstract string GetLoadingEndAnimationText();
    public abstract float GetProgressValue();
    public abstract string GetProgressText();
}
