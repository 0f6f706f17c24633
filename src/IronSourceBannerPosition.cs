/// <summary>
/// IronSource banner positions, with TOP as 1 and BOTTOM as 2.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2,
}
