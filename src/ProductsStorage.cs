using System.Collections.Generic;

/// <summary>
/// The real-money products the game knows, by key: the store products from the product data and
/// the products of the special offers. The payment system makes each product (a mobile store
/// product, a Facebook product), so the storage holds the kind the running payment system sells.
/// </summary>
public class ProductsStorage
{
    private readonly IPaymentSystem _paymentSystem;
    private readonly List<IAPProduct> _products = new List<IAPProduct>();

    public ProductsStorage(IPaymentSystem paymentSystem)
    {
        _paymentSystem = paymentSystem;
    }

    /// <summary>
    /// Adds a product for each entry whose key is not known yet.
    /// </summary>
    public void AddProducts(StoreProductsData data)
    {
        if (data == null || data.productsData == null)
        {
            return;
        }

        foreach (IAPProductData productData in data.productsData)
        {
            if (GetItemByProductKey(productData.productKey) == null)
            {
                _products.Add(_paymentSystem.CreateProductByStoreData(productData));
            }
        }
    }

    /// <summary>
    /// Adds the offer's product unless its key is known; true when it was added.
    /// </summary>
    public bool AddOfferProduct(ISpecialOfferProduct specialOfferProduct)
    {
        if (GetItemByProductKey(specialOfferProduct.GetProductKey()) != null)
        {
            return false;
        }

        _products.Add(_paymentSystem.CreateProductBySpecialOffer(specialOfferProduct));
        return true;
    }

    /// <summary>
    /// Keeps the product of an offer whose purchase is pending, so the purchase can still be
    /// granted when the offer itself is gone by the time the server accepts it.
    /// </summary>
    public void SaveOfferProduct(SpecialOfferProductData specialOfferProductData)
    {
        AddOfferProduct(specialOfferProductData);
    }

    public IEnumerable<IAPProduct> GetProducts()
    {
        return _products;
    }

    /// <summary>
    /// Null for an unknown key.
    /// </summary>
    public IAPProduct GetItemByProductKey(string key)
    {
        return _products.Find(x => x.Key == key);
    }

    public FBProduct GetFbProductByFBKey(string fbKey)
    {
        foreach (IAPProduct product in _products)
        {
            FBProduct fbProduct = product as FBProduct;
            if (fbProduct != null && fbProduct.FBKey == fbKey)
            {
                return fbProduct;
            }
        }

        return null;
    }
}
