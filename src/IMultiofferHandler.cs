/// <summary>
/// Analytics handler that reports a multioffer purchase with its DTO.
/// </summary>
public interface IMultiofferHandler : IAnalyticsHandler
{
    void MultiofferPurchase (DTOMultiofferPurchase data);
}
