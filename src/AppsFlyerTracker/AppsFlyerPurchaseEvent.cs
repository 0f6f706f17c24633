/*
 * Purchase-count event that is ready only when all of its attached condition nodes hold and the
 * AppsFlyer controller's stored purchase count satisfies the configured comparer. The conditions
 * are checked first, so the count is read only when all of them pass.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace AppsFlyerTracker
{
    /// <summary>
    /// Appsflyer purchase event.
    /// </summary>
    public class AppsFlyerPurchaseEvent : AppsFlyerEvent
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
        /// Conditions for invoke event.
        /// </summary>
        public List<ConditionNode> conditions = new List<ConditionNode>();

        /// <summary>
        /// Check event is reday to sent.
        /// </summary>
        public override bool IsReady()
        {
            // Each condition is refreshed with Update before its state is read. The first false
            // condition stops the loop, so later conditions are not updated on that call. An empty
            // list passes.
            foreach (var t in conditions)
            {
                t.Update();
                var a = t.GetState();
                if (a == false)
                {
                    return false;
                }
            }

            // Stays 0 if the callback does not run, so with no AppsFlyer controller the comparison
            // is made against zero purchases.
            var aPurchases = 0;
            AnalyticsController.Instance.Call<AppsFlyerController>(x =>
            {
                aPurchases = x.data.purchases;
            });
            // The stored count is on the left. For example, purchases 1 with Equal is ready only
            // when exactly one purchase is stored. An unlisted comparer value returns false.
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
            return false;
        }
    }
}
