/// <summary>
/// Analytics for asset bundle loading: the player asked to try loading the bundles again.
/// </summary>
public interface IBundlesHandler : IAnalyticsHandler
{
    void TryAgainBundlesLoading(DTOBundles data);
}
