/*
 * Sells one pack of a multi-pack special offer through in-app purchase, following the same flow as
 * the standalone store offer. Keys and the USD price come from the offer JSON, and the remaining
 * time comes from the parent offer. Use registers for payment events and starts the purchase, and
 * SendTransaction snapshots depositor state. ResultTransaction reports analytics, hands an
 * authorized purchase to the base Use and unregisters unless the result is pending.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.EventSystem;
using EventManager = Assets.Scripts.Core.EventSystem.EventManager;
using Bank;
using IAP;
using Products;
using SimpleJSON;
using System;

public class StoreSpecialOfferMiniPack : SpecialOfferMiniPack, ISpecialOfferProduct, IPaymentHandler, IEventHandler
{
    public string ProductKey { get; set; }

    public string StoreKey { get; set; }

    public string PreviousProductKey { get; set; }
    public float Price { get; set; }

    private bool isBeforeDepositor;
    private int timeToEnd;

    protected override void InitByJSON(JSONNode json, int offerVersion)
    {
        base.InitByJSON(json, offerVersion);
        ProductKey = (string)json["productKey"]["key"];
        StoreKey = (string)json["productKey"][ConstantsNetwork.GetPlatformType()];
        PreviousProductKey = (string)json["previousProductKey"]["key"];
        // Reads the field named "$" plus the platform type; Convert.ToSingle uses the current
        // culture and throws on text it cannot parse.
        Price = Convert.ToSingle((string)json["productKey"][$"${ConstantsNetwork.GetPlatformType()}"]);
    }

    public override bool IsInitialized()
    {
        // The pack counts as initialized only once its store product is.
        return GetIAPProduct().IsProductInitialized();
    }

    public override string GetLocalizedOldPriceText()
    {
        var iapPrice = GetPreviousIAPProduct();
        var iapCount = iapPrice.GetPrice();
        var iapCurrency = iapPrice.GetCurrency();
        return string.Format("{0} {1}", iapCount, iapCurrency);
    }

    public override string GetLocalizedNewPriceText()
    {
        var iapPrice = GetIAPProduct();
        var iapCount = iapPrice.GetPrice();
        var iapCurrency = iapPrice.GetCurrency();
        return string.Format("{0} {1}", iapCount, iapCurrency);
    }

    public override bool IsSoldOut()
    {
        // Unlike the standalone offer there is no one-time check: any recorded purchase of the
        // product sells the pack out.
        return StorageController.Instance.IAPHistory.IsProductPurchased(GetIAPProduct());
    }

    public override void Use()
    {
        // Registered before buying so ResultTransaction receives this purchase's outcome.
        EventManager.AddHandler(this);
        var iapProduct = IapController.Instance.ProductsStorage.GetItemByProductKey(GetProductKey());
        IapController.Instance.BuyProductID(iapProduct);
    }

    public void SendTransaction(IAPProduct iapProduct)
    {
        isBeforeDepositor = StorageController.Instance.IAPHistory.IsDepositor();
        // Remaining time is taken from the parent offer and captured before the purchase finishes,
        // along with depositor state.
        timeToEnd = parrentOffer.GetSecondsLeft();
    }

    public void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string purchaseName, string paymentId, bool test = false)
    {
        if (iapProduct.Key == GetProductKey())
        {
            // Only Authorized results set this; isNewDepositor is true only when the player was
            // not a depositor before, so false before plus Authorized gives true.
            var isAfterDepositor = result == TXN_RESULT.Authorized;
            if ((LocationFlags & SpecialOfferLocation.AnyBank) != SpecialOfferLocation.None)
            {
                var bankPopup = UIMainController.Instance.GetWindow<UIPackBankPopup>("BankPopup");
                AnalyticsController.Instance.Call<IBankHandler>(x => x.BankPurchase(
                    new DTOBankPurchase
                    {
                        purchaseName  = purchaseName,
                        price         = iapProduct.PriceUSD,
                        isAuto        = ID.Parametr(bankPopup.windowOpenType),
                        isFullBank    = bankPopup.IsAllVisible,
                        triggerId     = IapController.Instance.CurrentItemId,
                        triggerSourceId = IapController.Instance.CurrentSourceTypeIDConst.key,
                        result        = result.ToString(),
                        isNewDepositor = !isBeforeDepositor && isAfterDepositor,
                    }));
            } else 
            { 
                AnalyticsController.Instance.Call<IBankHandler>(x => x.BankOfferPurchase(
                    new DTOOfferPurchase(this)
                    {
                        purchaseName = purchaseName,
                        price = iapProduct.PriceUSD,
                        result = result.ToString(),
                        isNewDepositor = !isBeforeDepositor && isAfterDepositor,
                        isAuto = !GameController.Instance.SpecialOffers.IsForceOpen,
                        timeToEnd = timeToEnd,
                    }));
            
                // A second, multioffer event is sent only for authorized purchases whose parent
                // pack lists at least one product.
                if (isAfterDepositor && parrentOffer.ProductsPack.Products.Count > 0)
                {
                    AnalyticsController.Instance.Call<IMultiofferHandler>(x => x.MultiofferPurchase(
                        new DTOMultiofferPurchase(this)
                        {
                            purchaseName = purchaseName,
                            price = iapProduct.PriceUSD,
                            isNewDepositor = !isBeforeDepositor && isAfterDepositor,
                            isAuto = !GameController.Instance.SpecialOffers.IsForceOpen,
                            timeToEnd = timeToEnd,
                        }));
                }
            }
            
            if (isAfterDepositor)
            {
                // Hands the paid pack to the base class Use and skips this class's override, which
                // would start a new purchase.
                base.Use();
            }

            if (result != TXN_RESULT.Pending)
            {
                // Pending results keep the handler registered for the final outcome.
                EventManager.RemoveHandler(this);
            }
        }
    }
    
    /// <summary>
    /// Hides the base GetIAPProduct with new, so calls made through a base-typed reference still
    /// reach the base version.
    /// </summary>
    public new IAPProduct GetIAPProduct()
    {
        var key = GetProductKey();
        return IapController.Instance.ProductsStorage.GetItemByProductKey(key);
    }
    
    private IAPProduct GetPreviousIAPProduct()
    {
        // The previous product, whose price is shown as the old price.
        var key = PreviousProductKey;
        return IapController.Instance.ProductsStorage.GetItemByProductKey(key);
    }
    
    public string GetProductKey()
    {
        return ProductKey;
    }

    public ProductsPack GetProductsPack()
    {
        return ProductsPack;
    }

    public float GetUSDPrice()
    {
        // Configured USD price from the JSON, not the store's localized price.
        return Price;
    }

    public string GetMobileStoreKey()
    {
        return StoreKey;
    }

    public string GetHistoryKey()
    {
        // The history key and the purchase name both come from ProductKey.
        return ProductKey;
    }

    public int GetOfferVersion()
    {
        return OfferVersion;
    }

    public string GetPreviousProductKey()
    {
        return PreviousProductKey;
    }

    public override string GetPurchaseName()
    {
        return GetProductKey();
    }
}
