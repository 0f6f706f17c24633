/// <summary>
/// An ad network the old ad manager shows rewarded videos through: whether a video is loaded,
/// starting the network, and showing a video (for a named placement).
/// </summary>
public interface IAdvertisement
{
    bool IsReady { get; }

    void Init();

    void Show();

    void Show(string placement);
}
