/*
 * Holds a serializable snapshot of a special-offer product, stored in short fields: store key,
 * history key, rewards, price and version. The constructor copies these from any
 * ISpecialOfferProduct and flattens its pack into amount and type pairs. GetProductsPack rebuilds
 * a pack from those pairs through the IapController settings.
 */
using System.Collections.Generic;

[System.Serializable]
public class SpecialOfferProductData : ISpecialOfferProduct
{
    public string pk; //mobile store key
    public string hk; //history key
    public List<RewardData> r; //rewards
    public float p; //price
    public int v; //version

    public SpecialOfferProductData(ISpecialOfferProduct specialOfferProduct)
    {
        pk = specialOfferProduct.GetMobileStoreKey();
        hk = specialOfferProduct.GetHistoryKey();
        p = specialOfferProduct.GetUSDPrice();
        v = specialOfferProduct.GetOfferVersion();

        var pack = specialOfferProduct.GetProductsPack();
        r = new List<RewardData>();
        foreach (var product in pack.Products)
        {
            // Each reward keeps only its count and product name. The pack is reconstructed from
            // these two values later.
            r.Add(new RewardData {amount = product.Count, type = product.Source.ProductName});
        }
    }

    public string GetHistoryKey()
    {
        return hk;
    }

    public IAPProduct GetIAPProduct()
    {
        var key = GetProductKey();
        // Looks the product up by the stored mobile store key. The previous-key and product-key
        // getters both return that same key.
        return MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(key);
    }

    public string GetMobileStoreKey()
    {
        return pk;

    }

    public int GetOfferVersion()
    {
        return v;
    }

    public string GetPreviousProductKey()
    {
        return pk;
    }

    public string GetProductKey()
    {
        return pk;
    }

    public Products.ProductsPack GetProductsPack()
    {
        return MonoSingleton<IapController>.Instance.settings.GetProductsPack(r);
    }

    public float GetUSDPrice()
    {
        return p;
    }
}
