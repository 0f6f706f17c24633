/// <summary>
/// Analytics for ads: an ad was shown, and whether it was watched to the end for its reward.
/// </summary>
public interface IAdsHandler : IAnalyticsHandler
{
    void Ad(DTOAd data);
}
