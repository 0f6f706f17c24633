/// <summary>
/// Analytics handler that reports shop events with a DTOShop.
/// </summary>
public interface IShopHandler : IAnalyticsHandler
{
	void Shop(DTOShop data);
}
