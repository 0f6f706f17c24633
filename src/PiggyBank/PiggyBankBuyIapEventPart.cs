/*
 * Sells the piggy bank's saved coins as an IAP offer; two subclasses differ in when buying is
 * allowed and how many coins are granted. Each part finds its Balance by its own position in the
 * item's BuyIapParts, used as an index into the current segment's balance list, so both lists must
 * keep the same order. OnInit registers the part with EventManager so it receives SendTransaction
 * and ResultTransaction. BuyIapProduct fills the product with GetReward and starts the purchase.
 * ResultTransaction, for this part's product and only while IsReadyToBuy, empties the bank on
 * authorization and reports every result to analytics.
 */
using Assets.Scripts.Cutscene;
using Products;
using UnityEngine;
using Assets.Scripts.Core.EventSystem;
using EventManager = Assets.Scripts.Core.EventSystem.EventManager;
using InGameEvents;
using Assets.Scripts.Core;
using UnityEngine.Events;
using IAP;

namespace PiggyBank
{
    [NodeGroup("PiggyBank")]
    public abstract class PiggyBankBuyIapEventPart : EventPart, IPaymentHandler, IEventHandler
    {
        #region Member
        private PiggyBankEventItem m_PiggyBankItem;
        private Balance m_CurrentBalance;

        [System.NonSerialized]
        protected IAPProduct m_IapProduct;

        [SerializeField]
        protected PiggyBankLocalizationInfo m_LocalizationReadyInfo;
        [SerializeField]
        protected PiggyBankLocalizationInfo m_LocalizationNotReadyInfo;

        [Constants("BuyIapSourceTypes")]
        public IntConstant buySourceTypeId;
        [Constants("BuyIapSources")]
        public IntConstant buySourceId;
        #endregion
        #region Properties
        public PiggyBankEventItem PiggyBankEventItem
        {
            get
            {
                // Lazily caches the cast event item; Unity's object test also refreshes the cache
                // after the item has been destroyed.
                if (!m_PiggyBankItem)
                {
                    m_PiggyBankItem = (PiggyBankEventItem)EventItem;
                }
                return m_PiggyBankItem;
            }
        }

        public IAPProduct IapProduct
        {
            get
            {
                // Fetched again on every read from the current tier's key and marked as an offer;
                // BuyIapProduct uses the field, so this property must be read before buying.
                m_IapProduct = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(CurrentBalance.IapProductKey);
                if (m_IapProduct != null)
                {
                    m_IapProduct.SetAsOfferProduct(true);
                }
                return m_IapProduct;
            }
        }

        public Balance CurrentBalance
        {
            get
            {
                // The index is this part's position in BuyIapParts, and it must be valid in the
                // current segment's balance list.
                var index = PiggyBankEventItem.BuyIapParts.IndexOf(this);
                m_CurrentBalance = PiggyBankEventItem.GetCurrentSegment().balance[index];
                return m_CurrentBalance;
            }
        }
        public PiggyBankLocalizationInfo LocalizationInfo => IsReadyToBuy ? m_LocalizationReadyInfo : m_LocalizationNotReadyInfo;

        /// <summary>
        /// Active while the balance lies in [StartValue, MaxValue]; with StartValue 500 and
        /// MaxValue 999, balances 500 to 999 qualify.
        /// </summary>
        public virtual bool IsActive => (PiggyBankEventItem.Balance >= CurrentBalance.StartValue) && !(PiggyBankEventItem.Balance > CurrentBalance.MaxValue);
        /// <summary>
        /// The base part is never buyable; only the subclasses enable purchases.
        /// </summary>
        public virtual bool IsReadyToBuy => false;
        #endregion
        #region UnityMethods
        public override void OnInit()
        {
            EventManager.AddHandler(this);
        }
        #endregion
        /// <summary>
        /// Grants the whole current balance in coins, using the first Coins currency source in the
        /// IAP settings.
        /// </summary>
        public virtual Product GetReward()
        {
            var productSource = MonoSingleton<IapController>.Instance.settings.productSources.Find(x => x is CurrencySource && (x as CurrencySource).CurrencyType == SoftCurrencyType.Coins);
            return new Product(m_PiggyBankItem.Balance, productSource as CurrencySource);
        }


        public event UnityAction<IAPProduct, TXN_RESULT> OnBuyIap;
        public void BuyIapProduct(UnityAction<IAPProduct, TXN_RESULT> callback)
        {
            var item = (PiggyBankEventItem)EventItem;
            OnBuyIap = callback;

            var count = MonoSingleton<StorageController>.Instance.IAPHistory.GetProductPurchasesCount(m_IapProduct);

            // The pack is emptied first so that the purchase grants only the coins from GetReward.
            m_IapProduct.ProductsPack.Products.Clear();
            m_IapProduct.ProductsPack.Products.Add(GetReward());

            MonoSingleton<IapController>.Instance.CurrentSourceTypeIDConst = buySourceTypeId;
            MonoSingleton<IapController>.Instance.CurrentSourceIDConst = buySourceId;
            MonoSingleton<IapController>.Instance.MovementSourceTypeId = item.ProductMovementSourceType;
            MonoSingleton<IapController>.Instance.MovementSourceId = item.id;
            MonoSingleton<IapController>.Instance.BuyProductID(m_IapProduct);
        }

        /// <summary>
        /// Depositor status is taken when the purchase starts, before the result can change it.
        /// </summary>
        private bool isBeforeDepositor;
        public void SendTransaction(IAPProduct iapProduct)
        {
            isBeforeDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
        }
        public void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string purchaseName, string paymentId, bool test = false)
        {
            // Ignores other products. Reading CurrentBalance also fills m_PiggyBankItem through
            // the PiggyBankEventItem getter, and the lines below use that field directly.
            if (iapProduct.Key != CurrentBalance.IapProductKey)
                return;

            if (IsReadyToBuy)
            {
                var isDepositor = (result == TXN_RESULT.Authorized);
                // Taken before the reset so analytics report the balance that was sold.
                var balance = m_PiggyBankItem.Balance;

                if (result == TXN_RESULT.Authorized)
                {
                    // An authorized purchase empties the bank, allows the full popup again and
                    // clears the segment before the caller's callback runs.
                    m_PiggyBankItem.Balance = 0;
                    m_PiggyBankItem.IsFullPopupShown = false;
                    m_PiggyBankItem.ClearCurrentSegment();

                    EventHelper.SafeCall<IAPProduct, TXN_RESULT>(OnBuyIap, iapProduct, result);

                    m_PiggyBankItem.GetSpecialEventPopup().CloseWindow();
                }

                //Analytics
                var toSend = new DTOPiggyBankPurchase();
                toSend.price = iapProduct.PriceUSD;
                // The type joins the item id and the segment's string form, read after any
                // clearing above.
                toSend.type = m_PiggyBankItem.id + " " + m_PiggyBankItem.GetCurrentSegment();
                toSend.progress = balance;
                toSend.timeToEnd = m_PiggyBankItem.EndDate - DateTimeUtils.GetCurrentTime();
                toSend.result = result.ToString();
                // Marks a new depositor only when this purchase is authorized and the player was
                // not a depositor when it started.
                toSend.newDepositor = isBeforeDepositor == true ? false : isDepositor;
                toSend.isAuto = m_PiggyBankItem.IsPopupAutoShown;

                var dtoPiggyBank = toSend;
                MonoSingleton<AnalyticsController>.Instance.Call<IPiggyBankHandler>(x => x.PiggyBankPurchase(dtoPiggyBank));

                if (result == TXN_RESULT.Authorized)
                {
                    // Reset after the event is sent, so isAuto still reports how this purchase's
                    // popup was opened.
                    m_PiggyBankItem.IsPopupAutoShown = false;
                }
            }
        }
    }


    public class PiggyBankBuyIapOnlyMinEventPart : PiggyBankBuyIapEventPart
    {
        /// <summary>
        /// Buyable between StartValue and MaxValue, but GetReward grants only MinValue; example:
        /// StartValue 300, MinValue 250, balance 400 is buyable and grants 250 coins.
        /// </summary>
        public override bool IsReadyToBuy => (PiggyBankEventItem.Balance >= CurrentBalance.StartValue && (!(PiggyBankEventItem.Balance > CurrentBalance.MaxValue)));

        public override Product GetReward()
        {
            var productSource = MonoSingleton<IapController>.Instance.settings.productSources.Find(x => x is CurrencySource && (x as CurrencySource).CurrencyType == SoftCurrencyType.Coins);
            return new Product(CurrentBalance.MinValue, productSource as CurrencySource);
        }
    }

    public class PiggyBankBuyIapFromMinToMaxEventPart : PiggyBankBuyIapEventPart
    {
        /// <summary>
        /// Buyable from MinValue to MaxValue, and the inherited GetReward grants the whole current
        /// balance.
        /// </summary>
        public override bool IsReadyToBuy => (PiggyBankEventItem.Balance >= CurrentBalance.MinValue && (!(PiggyBankEventItem.Balance > CurrentBalance.MaxValue)));
    }
}
