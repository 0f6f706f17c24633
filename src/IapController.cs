using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;
using EventManager = Assets.Scripts.Core.EventSystem.EventManager;

/// <summary>
/// The game side of real-money purchases. It holds the products, starts a purchase with the
/// payment system of the platform, and turns the payment system's answers into results for the
/// shop (IAP.IPaymentHandler through the event manager) and for analytics (IIAPHandler).
/// Goods are granted only in OnProductAuthorized, which the store payment systems call after the
/// store reported the purchase paid and the game server accepted its receipt.
/// The purchase source (where the shop was opened from and for which item) is set by the shop
/// before it buys and goes with the analytics of the purchase.
/// </summary>
public class IapController : MonoSingleton<IapController>
{
    private const string ADDITIONAL_PRODUCTS_DATA = "StoreProductsData";
    private const string THANKS_FOR_PURCHASE_POPUP = "ThanksForPurchasePopup";

    public IAPSettings settings;

    public IntConstant CurrentSourceTypeIDConst = new IntConstant();
    public IntConstant CurrentSourceIDConst = new IntConstant();
    public string CurrentItemId;

    /// <summary>
    /// Where the bought goods are booked as coming from (product movement analytics); 0 and null
    /// leave the pack's own values.
    /// </summary>
    public int MovementSourceTypeId;
    public string MovementSourceId;

    private bool _initializing;
    private IAPProduct _lastBoughtProduct;
    private bool _wasDepositorBeforeTransaction;
    private Dictionary<int, int> _currencyBeforeTransaction = new Dictionary<int, int>();

    public event Action OnInitialized;

    public IPaymentSystem PaymentSystem { get; private set; }

    public ProductsStorage ProductsStorage { get; private set; }

    public IAPInternal Internal { get; private set; }

    protected override void Init()
    {
        base.Init();

        settings = MonoSingleton<AssetBundlesLoader>.Instance.GetIAPSettings();
        PaymentSystem = CreatePaymentSystem();
        ProductsStorage = new ProductsStorage(PaymentSystem);
        ProductsStorage.AddProducts(ResourceManager.GetProductData());
        Internal = new IAPInternal();
    }

    /// <summary>
    /// The Android build sells through Google Play, whose purchases the game server verifies.
    /// </summary>
    private static IPaymentSystem CreatePaymentSystem()
    {
#if UNITY_IOS
        return new AppStorePaymentSystem();
#elif UNITY_WEBGL
        return new FBPaymentSystem();
#else
        return new GoogleStorePaymentSystem();
#endif
    }

    /// <summary>
    /// Products added by the "settings" bundle on top of the built-in ones.
    /// </summary>
    public void ReadAdditionalProductsData()
    {
        ProductsStorage.AddProducts(MonoSingleton<AssetBundlesLoader>.Instance.GetAdditionalProductsData(null, ADDITIONAL_PRODUCTS_DATA));
    }

    public bool IsInitialized()
    {
        return PaymentSystem != null && PaymentSystem.IsInitialized();
    }

    /// <summary>
    /// Adds the products of the current special offers and starts the payment system when it is
    /// not running yet or has new products to register.
    /// </summary>
    public void InitializePaymentSystem()
    {
        bool newProducts = false;
        if (GameController.HasInstance && MonoSingleton<GameController>.Instance.SpecialOffers != null)
        {
            foreach (ISpecialOfferProduct offerProduct in MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOffersProducts())
            {
                newProducts |= ProductsStorage.AddOfferProduct(offerProduct);
            }
        }

        if ((!IsInitialized() && !_initializing) || newProducts)
        {
            _initializing = true;
            PaymentSystem.InitializePaymentSystem(this);
        }
    }

    /// <summary>
    /// True when purchases can be made now; otherwise the payment system is started and false is
    /// returned.
    /// </summary>
    public bool TryInitializePaymentSystem()
    {
        if (IsInitialized())
        {
            return true;
        }

        InitializePaymentSystem();
        return false;
    }

    /// <summary>
    /// The bank's products: the store products (not offers) the payment system can sell.
    /// </summary>
    public List<IAPProduct> GetAvaliableProducts()
    {
        List<IAPProduct> products = new List<IAPProduct>();
        foreach (IAPProduct product in ProductsStorage.GetProducts())
        {
            if (!product.IsOfferProduct && product.IsProductInitialized())
            {
                products.Add(product);
            }
        }

        return products;
    }

    public void BuyProductID(IAPProduct product)
    {
        if (product == null)
        {
            Debug.Log("BuyProductID FAIL. No product.");
            return;
        }

        if (!IsInitialized())
        {
            Debug.LogFormat("BuyProductID {0} FAIL. Payment system is not initialized.", product.Key);
            OnProductError(product, product.Key, string.Empty);
            return;
        }

        _lastBoughtProduct = product;
        PaymentSystem.BuyProduct(product);
    }

    public void OnPaymentSystemInitialized()
    {
        _initializing = false;
        EventHelper.SafeCall(OnInitialized);
    }

    /// <summary>
    /// The purchase goes to the store: the player's state before it is kept for the result.
    /// </summary>
    public void SendTransaction(IAPProduct iapProduct)
    {
        _wasDepositorBeforeTransaction = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
        _currencyBeforeTransaction = new Dictionary<int, int>(MonoSingleton<StorageController>.Instance.Progress.Currency);

        MonoSingleton<AnalyticsController>.Instance.Call<IIAPHandler>(x => x.SendTransaction(iapProduct));
        EventManager.Notify<IAP.IPaymentHandler>(x => x.SendTransaction(iapProduct));
    }

    public void OnProductPending(IAPProduct iapProduct, string purchaseName, string transactionId)
    {
        ReportResult(iapProduct, TXN_RESULT.Pending, purchaseName, transactionId, false);
    }

    /// <summary>
    /// Paid and accepted: the pack is given to the player, booked in the purchase history and
    /// saved, then the result is reported and the player thanked.
    /// </summary>
    public void OnProductAuthorized(IAPProduct iapProduct, string purchaseName, string transactionId, bool test)
    {
        if (iapProduct == null)
        {
            Debug.LogFormat("OnProductAuthorized: unknown product {0}", purchaseName);
            return;
        }

        Products.ProductsPack pack = iapProduct.ProductsPack;
        if (pack != null)
        {
            if (MovementSourceTypeId != 0)
            {
                pack.SourceTypeId = MovementSourceTypeId;
            }

            if (!string.IsNullOrEmpty(MovementSourceId))
            {
                pack.SourceId = MovementSourceId;
            }

            pack.Use();
            pack.Track(AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_FROM_TRANSACTION);
        }

        MonoSingleton<StorageController>.Instance.IAPHistory.AddNewPurchase(iapProduct.HistoryKey, iapProduct.PriceUSD, iapProduct.OfferVersion);

        ReportResult(iapProduct, TXN_RESULT.Authorized, purchaseName, transactionId, test);

        MovementSourceTypeId = 0;
        MovementSourceId = null;

        ShowThanks(iapProduct);
    }

    public void OnProductRefuse(IAPProduct iapProduct, string purchaseName, string transactionId)
    {
        ReportResult(iapProduct, TXN_RESULT.Refused, purchaseName, transactionId, false);
    }

    public void OnProductCancel(IAPProduct iapProduct, string purchaseName, string transactionId)
    {
        ReportResult(iapProduct, TXN_RESULT.Canceled, purchaseName, transactionId, false);
    }

    public void OnProductError(IAPProduct iapProduct, string purchaseName, string transactionId)
    {
        ReportResult(iapProduct, TXN_RESULT.Error, purchaseName, transactionId, false);
    }

    /// <summary>
    /// Thanks the player for the product last bought.
    /// </summary>
    public void ShowThankForPurchaseWindow()
    {
        ShowThanks(_lastBoughtProduct);
    }

    private void ShowThanks(IAPProduct iapProduct)
    {
        if (iapProduct == null || iapProduct.ProductsPack == null)
        {
            return;
        }

        MonoSingleton<UIMainController>.Instance.GetWindow<UIThanksForPurchasePopup>(THANKS_FOR_PURCHASE_POPUP).ShowTransactionResult(iapProduct);
    }

    /// <summary>
    /// A result for a product the storage does not know (a store id with no product) is only
    /// logged.
    /// </summary>
    private void ReportResult(IAPProduct iapProduct, TXN_RESULT result, string purchaseName, string transactionId, bool test)
    {
        if (iapProduct == null)
        {
            Debug.LogFormat("Transaction {0} of unknown product {1}", result, purchaseName);
            return;
        }

        DTOBuyIap data = new DTOBuyIap
        {
            iapProduct = iapProduct,
            purchaseName = purchaseName,
            price = iapProduct.PriceUSD,
            levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(),
            sourceId = CurrentSourceIDConst.key,
            sourceTypeId = CurrentSourceTypeIDConst.key,
            preCurrencyBalance = new Dictionary<int, int>(_currencyBeforeTransaction),
            postCurrencyBalance = new Dictionary<int, int>(MonoSingleton<StorageController>.Instance.Progress.Currency),
            newDepositor = result == TXN_RESULT.Authorized && !_wasDepositorBeforeTransaction,
            internalTransactionId = Internal.GetInternalId(iapProduct.Key),
            transactionId = transactionId
        };

        MonoSingleton<AnalyticsController>.Instance.Call<IIAPHandler>(x => x.ResultTransaction(data, result, purchaseName, transactionId, test));
        EventManager.Notify<IAP.IPaymentHandler>(x => x.ResultTransaction(iapProduct, result, purchaseName, transactionId, test));
    }
}
