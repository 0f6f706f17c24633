/// <summary>
/// Analytics handler that reports a spin purchase with a DTOSpinPurchase.
/// </summary>
public interface ISpinHandler : IAnalyticsHandler
{
    void SpinPurchase (DTOSpinPurchase data);
}
