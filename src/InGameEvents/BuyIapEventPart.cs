/*
 * Event part that buys one in-app product for its event and reacts to purchase results. The
 * product key comes from the event's segment when the event item is segmented and has a segment,
 * and from iapProductKey otherwise. Each read of IapProduct looks the product up again by that key
 * and marks it as an offer product. BuyIapProduct stores the caller's callback, sets the purchase
 * source on the IAP controller and starts the purchase. OnInit registers the part with the event
 * manager so that ResultTransaction receives results.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.EventSystem;
using EventManager = Assets.Scripts.Core.EventSystem.EventManager;
using IAP;
using UnityEngine.Events;

namespace InGameEvents
{
    /// <summary>
    /// Buy Iap logic
    /// </summary>
    public class BuyIapEventPart: EventPart, IPaymentHandler, IEventHandler
    {
        /// <summary>
        /// Iap product key
        /// </summary>
        public string iapProductKey;

        /// <summary>
        /// Purchase source type
        /// </summary>
        [Constants("BuyIapSourceTypes")]
        public IntConstant buySourceTypeId;

        /// <summary>
        /// Purchase source
        /// </summary>
        [Constants("BuyIapSources")]
        public IntConstant buySourceId;

        /// <summary>
        /// Iap product
        /// </summary>
        [NonSerialized]
        protected IAPProduct m_IapProduct;

        /// <summary>
        /// Iap purchase event
        /// </summary>
        public event UnityAction<IAPProduct, TXN_RESULT> OnBuyIap;

        /// <summary>
        /// Get iap product
        /// </summary>
        public IAPProduct IapProduct
        {
            get
            {
                m_IapProduct = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(GetIapProductKey());
                if (m_IapProduct != null)
                {
                    m_IapProduct.SetAsOfferProduct(true);
                }
                return m_IapProduct;
            }
        }

        /// <summary>
        /// Get IAP history.
        /// </summary>
        protected IAPHistory IAPHistory
        {
            get
            {
                return StorageController.Instance.IAPHistory;
            }
        }

        /// <summary>
        /// Buy in-app product
        /// </summary>
        /// <param name="callback">callback</param>
        public void BuyIapProduct(UnityAction<IAPProduct, TXN_RESULT> callback)
        {
            IAPProduct iapProduct = IapProduct;
            // Plain assignment replaces any earlier subscriber, so only the callback from the
            // latest BuyIapProduct call receives the result.
            OnBuyIap = callback;
            // The source ids go on the shared controller before BuyProductID, so the purchase is
            // attributed to this part's source type and source.
            MonoSingleton<IapController>.Instance.CurrentSourceTypeIDConst = buySourceTypeId;
            MonoSingleton<IapController>.Instance.CurrentSourceIDConst = buySourceId;
            MonoSingleton<IapController>.Instance.BuyProductID(iapProduct);
        }

        public string GetIapProductKey()
        {
            var segmentedEventItem = EventItem as ISegmentedEventItem;
            if(segmentedEventItem != null)
            {
                var segment = segmentedEventItem.GetSegment();
                if(segment != null)
                {
                    return segment.Id;
                }
            }
            return iapProductKey;
        }

        public override void OnInit()
        {
            // Reading IapProduct here caches the product in m_IapProduct and marks it as an offer
            // before any purchase is made.
            IAPProduct iapProduct = IapProduct;
            EventManager.AddHandler(this);
        }

        public void SendTransaction(IAPProduct iapProduct)
        {
        }

        public virtual void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string purchaseName, string paymentId, bool test = false)
        {
            // Results for other products are ignored, so purchases made through other handlers
            // don't run this part's callback or update its event.
            if(iapProduct.Key != GetIapProductKey())
            {
                return;
            }

            EventHelper.SafeCall(OnBuyIap, iapProduct, result);

            EventItem.UpdateEvent();
        }

        /// <summary>
        /// Check product purchased.
        /// </summary>
        public bool IsSoldOut()
        {
            return IAPHistory.IsProductPurchased(IapProduct);
        }
    }
}
