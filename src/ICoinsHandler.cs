/// <summary>
/// Analytics for coins the player is given outside a product movement (e.g. an ad gift), with the
/// item and category they came from.
/// </summary>
public interface ICoinsHandler : IAnalyticsHandler
{
    void CoinsReceived(int coinsReceived, TrackCoinsData data);
}
