/*
 * Base bank product tile that shows the coin reward and the price, starts the purchase and reports
 * its result to analytics. A click registers the tile with EventManager before buying.
 * SendTransaction records whether the player was already a depositor, and ResultTransaction
 * compares that with the result to flag a new depositor. The tile unregisters once the result for
 * its own product is anything but Pending.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using Assets.Scripts.Core;
using Bank;
using Products;
using Assets.Scripts.Core.EventSystem;
using EventManager = Assets.Scripts.Core.EventSystem.EventManager;

public class UIProductBase : UIObject<IAPProduct>, IAP.IPaymentHandler, IShopElement, IEventHandler
{
    /// <summary>
    /// With an empty group separator, N0 prints 12500 coins as "12500" rather than with a thousands
    /// separator.
    /// </summary>
    public static readonly NumberFormatInfo PROVIDER = new NumberFormatInfo { NumberGroupSeparator = string.Empty };

    public static readonly string COINS_FORMAT = "N0";
    public static readonly string PRICE_FORMAT = "{0} {1}";

    public TMP_Text coinsTextElement;
    public TMP_Text priceTextElement;

    protected bool isBeforeDepositor;

    public int Amount => RewardsList.GetCoinsReward(Origin.ProductsPack).Count;

    public bool IsPack => false;

    #region OnOriginSet

    protected override void OnOriginSet()
    {
        var coinsReward = RewardsList.GetCoinsReward(Origin.ProductsPack);
        // The coin text is left unchanged when the pack has no coins reward.
        if (coinsReward != null) coinsTextElement.text = coinsReward.Count.ToString(COINS_FORMAT, PROVIDER);
        priceTextElement.text = string.Format(PRICE_FORMAT, Origin.GetPrice(), Origin.GetCurrency());
    }

    #endregion

    #region OnButtonClick

    public virtual void OnButtonClick()
    {
        EventManager.AddHandler(this);
        MonoSingleton<IapController>.Instance.BuyProductID(Origin);
    }

    #endregion

    #region IAP.IPaymentHandler

    public void SendTransaction(IAPProduct iapProduct)
    {
        isBeforeDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
    }

    public virtual void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string purchaseName, string paymentId, bool test = false)
    {
        // Results for other products are ignored; only the one matching this tile's key is
        // reported.
        if (iapProduct.Key == Origin.Key)
        {
            UIPackBankPopup bankPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIPackBankPopup>("BankPopup");
            // Only Authorized counts, so a player who was not a depositor before and gets
            // Authorized now is reported with isNewDepositor true.
            bool isAfterDepositor = result == TXN_RESULT.Authorized;

            MonoSingleton<AnalyticsController>.Instance.Call<IBankHandler>(x => x.BankPurchase(new DTOBankPurchase
            {
                purchaseName = purchaseName,
                price = iapProduct.PriceUSD,
                result = result.ToString(),
                isNewDepositor = (!isBeforeDepositor) && isAfterDepositor,
                isAuto = ID.Parametr(bankPopup.windowOpenType),
                isFullBank = bankPopup.IsAllVisible,
                triggerId = MonoSingleton<IapController>.Instance.CurrentItemId,
                triggerSourceId = MonoSingleton<IapController>.Instance.CurrentSourceTypeIDConst.key
            }));

            if (result != TXN_RESULT.Pending)
                EventManager.RemoveHandler(this);
        }
    }

    #endregion
}
