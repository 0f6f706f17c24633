/// <summary>
/// The ad network the old ad manager uses.
/// </summary>
public enum AdvertisementSource
{
    UnityAds,
    Supersonic
}
