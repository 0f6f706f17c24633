/// <summary>
/// Special offer product that exposes its product, history and store keys, products pack, USD
/// price, offer version and matching IAPProduct.
/// </summary>
public interface ISpecialOfferProduct
{
    string GetProductKey();
    string GetHistoryKey();
    Products.ProductsPack GetProductsPack();
    float GetUSDPrice();
    string GetMobileStoreKey();
    int GetOfferVersion();
    IAPProduct GetIAPProduct();
    string GetPreviousProductKey();
}
