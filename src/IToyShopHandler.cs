/// <summary>
/// Analytics handler that reports toy shop events with a DTOEventToyShop.
/// </summary>
public interface IToyShopHandler : IAnalyticsHandler
{
    void EventToyShop(DTOEventToyShop data);
}
