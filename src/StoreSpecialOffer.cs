/*
 * Sells a special offer through in-app purchase and reports the result to analytics. The product,
 * store and previous-product keys and the USD price come from the offer JSON, while displayed
 * prices come from the store products looked up by those keys. Use registers the object for
 * payment events and starts the purchase, and SendTransaction snapshots depositor state and
 * remaining time. ResultTransaction handles only this offer's product key: it sends one analytics
 * event, refreshes the offer when paid and unregisters unless the result is pending.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.EventSystem;
using EventManager = Assets.Scripts.Core.EventSystem.EventManager;
using Bank;
using IAP;
using Products;
using System;

public class StoreSpecialOffer : SpecialOffer, ISpecialOfferProduct, IPaymentHandler, IEventHandler
{
    public string ProductKey { get; set; }

    public string StoreKey { get; set; }

    public string PreviousProductKey { get; set; }
    public float Price { get; set; }

    private bool isBeforeDepositor;
    private int timeToEnd;

    protected override void InitByJSON(SimpleJSON.JSONNode json)
    {
        base.InitByJSON(json);
        ProductKey = (string) json["productKey"]["key"];
        StoreKey = (string) json["productKey"][ConstantsNetwork.GetPlatformType()];
        PreviousProductKey = (string)json["previousProductKey"]["key"];
        // The price field name is "$" followed by the platform type; Convert.ToSingle parses it
        // with the current culture and throws on text it cannot parse.
        Price = Convert.ToSingle((string) json["productKey"][$"${ConstantsNetwork.GetPlatformType()}"]);
    }

    public override string GetLocalizedOldPriceText()
    {
        var iapProduct = GetPreviousIAPProduct();
        var iapPrice = iapProduct.GetPrice();
        var iapCurrency = iapProduct.GetCurrency();
        return string.Format("{0} {1}", iapPrice, iapCurrency);
    }
    
    public override string GetLocalizedNewPriceText()
    {
        var iapProduct = GetIAPProduct();
        var iapPrice = iapProduct.GetPrice();
        var iapCurrency = iapProduct.GetCurrency();
        return string.Format("{0} {1}", iapPrice, iapCurrency);
    }

    public override float GetLocalizedNewPriceValue()
    {
        // Store price of the product, unlike GetUSDPrice, which returns the configured Price.
        return GetIAPProduct().GetPrice();
    }

    public override void Use()
    {
        // Registering before buying lets ResultTransaction receive this purchase's outcome.
        EventManager.AddHandler(this);
        var iapProduct = IapController.Instance.ProductsStorage.GetItemByProductKey(GetProductKey());
        IapController.Instance.BuyProductID(iapProduct);
    }

    public void SendTransaction(IAPProduct iapProduct)
    {
        // Captured before the purchase completes, so ResultTransaction can tell whether this
        // payment made the player a depositor.
        isBeforeDepositor = StorageController.Instance.IAPHistory.IsDepositor();
        timeToEnd = GetSecondsLeft();
    }
    
    public void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string purchaseName, string paymentId, bool test = false)
    {
        // Results for other products are ignored here, and the handler stays registered for its
        // own.
        if (iapProduct.Key == GetProductKey())
        {
            // isNewDepositor is true only when the player was not a depositor before and this
            // result is Authorized; for example, false before plus Authorized gives true, and true
            // before gives false.
            var isAfterDepositor = result == TXN_RESULT.Authorized;
            // Offers placed in any bank location report a bank purchase with the bank popup's
            // state; all others report an offer purchase with the remaining time.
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
                        isNewDepositor = !isBeforeDepositor && isAfterDepositor
                    }));
            } else {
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
            }

            // Paid: the offer's popup is refreshed, which closes it once a one-time offer is sold out.
            if (result == TXN_RESULT.Authorized)
            {
                GameController.Instance.SpecialOffers.UpdateOffers(new[] { this });
            }

            // A pending result keeps the handler registered, so the final result still arrives.
            if (result != TXN_RESULT.Pending)
            {
                EventManager.RemoveHandler(this);
            }
        }
    }

    public override bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        if (! base.IsAvailableOnLocation(location))
            return false;
        // Store readiness is checked before GetIAPProduct, so the product lookup runs only against
        // an initialized controller.
        if (! IapController.Instance.IsInitialized())
            return false;
        if (! GetIAPProduct().IsProductInitialized())
            return false;
        if (IsSoldOut())
            return false;
        return true;
    }

    public IAPProduct GetPreviousIAPProduct()
    {
        var key = PreviousProductKey;
        return IapController.Instance.ProductsStorage.GetItemByProductKey(key);
    }
    
    public IAPProduct GetIAPProduct()
    {
        var key = GetProductKey();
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
        return Price;
    }

    public string GetMobileStoreKey()
    {
        return StoreKey;
    }

    /// <summary>
    /// The history key and the purchase name both reuse ProductKey.
    /// </summary>
    public string GetHistoryKey()
    {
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

    public override bool IsSoldOut()
    {
        // Only one-time offers can sell out, once the store history holds a purchase of their
        // product.
        return OneTimePurchase && StorageController.Instance.IAPHistory.IsProductPurchased(GetIAPProduct());
    }

    public override string GetPurchaseName()
    {
        return ProductKey;
    }
}
