/*
 * Pairs a count with a ProductSource. Using the product passes the count to the source's DoAction,
 * and whether it can be used is whatever the source's CanBeDone reports. The Track overloads send
 * a product-movement record to every IProductHandler through AnalyticsController; each record is
 * built from the source's id, name and balance and from ParentProductsPack. Clone produces a copy
 * with a different count.
 */
using UnityEngine;

namespace Products
{
    [System.Serializable]
    public class Product : BaseProduct
    {
        [SerializeField] protected ProductSource m_Source;

        /// <summary>
        /// Leaves m_Source at its default, so Unity serialization or some other assignment must
        /// supply it before Use, CanBeUsed or Track are called.
        /// </summary>
        public Product() { }

        public Product(int count, ProductSource source)
        {
            m_Count  = count;
            m_Source = source;
        }

        public ProductSource Source => m_Source;

        public override void Use()
        {
            // The whole count goes to the source in a single call.
            m_Source.DoAction(m_Count);
        }

        public override bool CanBeUsed()
        {
            return m_Source.CanBeDone();
        }

        public override void Track(int productActionId)
        {
            bool shouldTrackAnalytics = true;
            // Sources marked ITrackIfCanBeDone are logged only while CanBeDone is true at tracking
            // time. All other sources are always logged.
            if (Source is ITrackIfCanBeDone)
            {
                shouldTrackAnalytics = Source.CanBeDone();
            }

            if (shouldTrackAnalytics)
            {
                AnalyticsController.Instance.Call<IProductHandler>(x =>
                {
                    x.ProductMovements(new DTOProduct
                    {
                        productId                             = Source.ProductId,
                        productName                           = Source.ProductName,
                        movement_source_type_id = ParentProductsPack.SourceTypeId,
                        product_action_id = productActionId,
                        amount        = Count,
                        movement_source_id = ParentProductsPack.SourceId,
                        isReward      = productActionId == 8,
                        action        = AnalyticsConstants.ProductMovementAction.Rewarded,
                        triggerId     = ParentProductsPack.Key,
                        triggerSourceId = ParentProductsPack.SourceId,
                        product_balance = Source.GetProductBalance(),
                    });
                });
            }

            // This runs whether or not the analytics record was sent, letting the source do its
            // own tracking with this product.
            if (Source is ISourceWithTrack source1)
            {
                source1.Track(this);
            }
        }

        /// <summary>
        /// Unlike the single-argument overload, this one has no CanBeDone gate and no
        /// ISourceWithTrack callback. It also records the ad placement.
        /// </summary>
        public override void Track(int productActionId, string adsPlacement)
        {
            AnalyticsController.Instance.Call<IProductHandler>(x =>
            {
                x.ProductMovements(new DTOProduct
                {
                    productId = Source.ProductId,
                    productName = Source.ProductName,
                    movement_source_type_id = ParentProductsPack.SourceTypeId,
                    product_action_id = productActionId,
                    amount = Count,
                    movement_source_id = ParentProductsPack.SourceId,
                    ads_placement = adsPlacement,
                    isReward = productActionId == 8,
                    action = AnalyticsConstants.ProductMovementAction.Rewarded,
                    triggerId = ParentProductsPack.Key,
                    triggerSourceId = ParentProductsPack.SourceId,
                    product_balance = Source.GetProductBalance(),
                });
            });
        }

        /// <summary>
        /// Same as the placement overload, but it records a coin price in priceCoins instead.
        /// </summary>
        public override void Track(int productActionId, int coins)
        {
            AnalyticsController.Instance.Call<IProductHandler>(x =>
            {
                x.ProductMovements(new DTOProduct
                {
                    productId = Source.ProductId,
                    productName = Source.ProductName,
                    movement_source_type_id = ParentProductsPack.SourceTypeId,
                    product_action_id = productActionId,
                    amount = Count,
                    movement_source_id = ParentProductsPack.SourceId,
                    priceCoins = coins,
                    isReward = productActionId == 8,
                    action = AnalyticsConstants.ProductMovementAction.Rewarded,
                    triggerId = ParentProductsPack.Key,
                    triggerSourceId = ParentProductsPack.SourceId,
                    product_balance = Source.GetProductBalance(),
                });
            });
        }

        public Product Clone(int count)
        {
            // MemberwiseClone copies fields shallowly, so the clone shares the same source object
            // as the original.
            var c = (Product)MemberwiseClone();

            // For example, Clone(5) on a product whose count is 10 gives a copy with count 5, and
            // the original keeps 10.
            c.m_Count = count;

            return c;
        }
    }
}
