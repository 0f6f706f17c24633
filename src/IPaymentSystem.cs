/// <summary>
/// Payment backend contract: initialised with an IapController, it buys and restores purchases,
/// reports a payment method id, and builds IAPProduct instances from store data or special offer
/// products.
/// </summary>
public interface IPaymentSystem
{
    void InitializePaymentSystem(IapController iapController);
    bool IsInitialized();
    void BuyProduct(IAPProduct iapProduct);
    bool IsRestorePurchasesRequired();
    void RestorePurchases();
    IAPProduct CreateProductByStoreData(IAPProductData jsonClass);
    IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct);
    int GetPaymentMethodId();
}
