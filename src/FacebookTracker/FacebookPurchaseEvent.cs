/*
 * Purchase-count event that is ready when the Facebook controller's stored purchase count
 * satisfies the configured comparer. Unlike the AppsFlyer version, it has no extra condition
 * nodes.
 */
using UnityEngine;

namespace FacebookTracker
{
    /// <summary>
    /// Facebook purchase event.
    /// </summary>
    public class FacebookPurchaseEvent : FacebookEvent
    {
        /// <summary>
        /// Purchases.
        /// </summary>
        public int purchases;

        /// <summary>
        /// Comparer type.
        /// </summary>
        public ComparerType comparer;

        /// <summary>
        /// Check event is reday to sent.
        /// </summary>
        public override bool IsReady()
        {
            // Stays 0 if the callback does not run, so with no Facebook controller the comparison
            // is made against zero purchases.
            var aPurchases = 0;
            AnalyticsController.Instance.Call<FacebookController>(x =>
            {
                aPurchases = x.data.purchases;
            });
            // The stored count is on the left. For example, purchases 2 with Greater is ready from
            // the third stored purchase on.
            switch (comparer)
            {
                case ComparerType.Equal:
                    return aPurchases == purchases;
                case ComparerType.Greater:
                    return aPurchases > purchases;
                case ComparerType.Less:
                    return aPurchases < purchases;
                case ComparerType.GreaterEqual:
                    return aPurchases >= purchases;
                case ComparerType.LessEqual:
                    return aPurchases <= purchases;
            }
            // An unlisted comparer value returns false.
            return false;
        }
    }
}
