
/// <summary>
/// Analytics handler for in-app purchases: deposit triggers, sent transactions, transaction results
/// with a TXN_RESULT and an optional test flag, bank popup tracking, and special offer purchases.
/// </summary>
public interface IIAPHandler : IAnalyticsHandler
{
    void DepositTrigger(IAPProduct iapProduct, string triggerType, int triggerTypeId, string player_location);
    void SendTransaction(IAPProduct iapProduct);
    void ResultTransaction(DTOBuyIap data, TXN_RESULT result, string purchaseName, string paymentId,
        bool test = false);

    void TrackBankPopupEvents();

    void SpecialOfferPurchase(GameSpecialOffer gameSpecialOffer);
}
