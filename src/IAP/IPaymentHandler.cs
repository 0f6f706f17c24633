namespace IAP
{
  using Assets.Scripts.Core;
  /// <summary>
  /// Handler from payment systems
  /// </summary>
  public interface IPaymentHandler : IEventHandler
  {
    /// <summary>
    /// Send transaction to product dealer service
    /// </summary>
    /// <param name="iapProduct">Product</param>
    void SendTransaction(IAPProduct iapProduct);

    /// <summary>
    /// Resilt from product dealer service
    /// </summary>
    /// <param name="iapProduct">Product</param>
    /// <param name="result">Result of payment: succeed, failed, canceled or pending</param>
    /// <param name="purchaseName">Name of purchase</param>
    /// <param name="paymentId">Id of payment</param>
    void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string purchaseName, string paymentId, bool test = false);
  }
}
