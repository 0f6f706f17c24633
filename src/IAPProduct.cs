using System.Collections.Generic;
using Products;

/// <summary>
/// A product sold for real money: its store key, USD price and the pack of game products it
/// grants. It is built from store data (a bank product, or an offer product when the data gives
/// it no rewards: the place that sells it sets its pack, as the piggy bank does) or from a special
/// offer; an offer product keeps the key of the product it replaces (PreviousKey), the key it is
/// counted under in the purchase history (HistoryKey) and the offer version. The pack is built
/// from the reward list when first asked for, through the IAP settings.
/// </summary>
public class IAPProduct
{
    private readonly List<RewardData> _rewards;
    private ProductsPack _productsPack;

    public IAPProduct(IAPProductData data)
    {
        Key = data.productKey;
        HistoryKey = data.productKey;
        PriceUSD = data.price;
        _rewards = data.rewards ?? new List<RewardData>();
        IsOfferProduct = _rewards.Count == 0;
    }

    public IAPProduct(ISpecialOfferProduct specialOfferProduct)
    {
        Key = specialOfferProduct.GetProductKey();
        HistoryKey = specialOfferProduct.GetHistoryKey();
        PreviousKey = specialOfferProduct.GetPreviousProductKey();
        PriceUSD = specialOfferProduct.GetUSDPrice();
        OfferVersion = specialOfferProduct.GetOfferVersion();
        IsOfferProduct = true;
        _productsPack = specialOfferProduct.GetProductsPack();
    }

    public string Key { get; private set; }

    public string HistoryKey { get; private set; }

    public string PreviousKey { get; private set; }

    public float PriceUSD { get; private set; }

    public int OfferVersion { get; private set; }

    public bool IsOfferProduct { get; private set; }

    public ProductsPack ProductsPack
    {
        get
        {
            if (_productsPack == null && _rewards != null)
            {
                _productsPack = MonoSingleton<IapController>.Instance.settings.GetProductsPack(_rewards);
            }

            return _productsPack;
        }
    }

    /// <summary>
    /// Marks a store product as sold in an offer place (an event pack, the piggy bank), so it is
    /// counted as an offer purchase.
    /// </summary>
    public void SetAsOfferProduct(bool isOffer)
    {
        IsOfferProduct = isOffer;
    }

    /// <summary>
    /// The coins the pack grants, all coin products added up.
    /// </summary>
    public int GetTotalCoinsValue()
    {
        int coins = 0;
        ProductsPack pack = ProductsPack;
        if (pack == null)
        {
            return coins;
        }

        foreach (Product product in pack.Products)
        {
            CurrencySource source = product.Source as CurrencySource;
            if (source != null && source.CurrencyType == SoftCurrencyType.Coins)
            {
                coins += product.Count;
            }
        }

        return coins;
    }

    /// <summary>
    /// The price shown to the player; without the store's local price it is the USD price.
    /// </summary>
    public virtual float GetPrice()
    {
        return PriceUSD;
    }

    public virtual string GetCurrency()
    {
        return "USD";
    }

    /// <summary>
    /// Whether the product can be sold: it has a key and a pack to grant.
    /// </summary>
    public virtual bool IsProductInitialized()
    {
        return !string.IsNullOrEmpty(Key) && ProductsPack != null;
    }
}
