/// <summary>
/// Analytics handler that reports product movements with a DTOProduct.
/// </summary>
public interface IProductHandler : IAnalyticsHandler
{
	void ProductMovements(DTOProduct data);
}
