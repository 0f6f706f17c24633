/// <summary>
/// UI animation modes: default, forced, or immediate.
/// </summary>
public enum UIAnimationMode
{
    Default,
    Force,
    Immediate,
}
