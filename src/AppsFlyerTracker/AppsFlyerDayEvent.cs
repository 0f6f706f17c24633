/*
 * Day-count event whose readiness compares the AppsFlyer controller's stored day count against a
 * configured threshold, using the chosen comparer.
 */
using UnityEngine;

namespace AppsFlyerTracker
{
    /// <summary>
    /// Appsflyer day event.
    /// </summary>
    public class AppsFlyerDayEvent : AppsFlyerEvent
    {
        /// <summary>
        /// Days.
        /// </summary>
        public int days;

        /// <summary>
        /// Comparer type.
        /// </summary>
        public ComparerType comparer;

        /// <summary>
        /// Check event is reday to sent.
        /// </summary>
        public override bool IsReady()
        {
            // Stays 0 if the callback does not run, so with no AppsFlyer controller the comparison
            // is made against zero days.
            var aDays = 0;
            AnalyticsController.Instance.Call<AppsFlyerController>(x =>
            {
                aDays = x.data.days;
            });
            // The stored count is on the left. For example, days 3 with GreaterEqual is ready once
            // data.days is 3 or more.
            switch (comparer)
            {
                case ComparerType.Equal:
                    return aDays == days;
                case ComparerType.Greater:
                    return aDays > days;
                case ComparerType.Less:
                    return aDays < days;
                case ComparerType.GreaterEqual:
                    return aDays >= days;
                case ComparerType.LessEqual:
                    return aDays <= days;
            }
            // An unlisted comparer value never makes the event ready.
            return false;
        }
    }
}
