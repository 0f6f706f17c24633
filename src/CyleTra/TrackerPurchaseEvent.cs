namespace CyleTra
{
    /// <summary>
    /// Tracked when the player has made the configured number of real-money purchases.
    /// </summary>
    public class TrackerPurchaseEvent : TrackerEvent
    {
        public int purchases;

        public TrackerPurchaseEvent()
        {
        }

        public override bool IsReady()
        {
            TrackerData.STracker stats = null;
            MonoSingleton<AnalyticsController>.Instance.Call<CyleTraController>(
                x =>
                {
                    stats = x.data;
                });

            return stats != null && stats.purchases >= purchases;
        }
    }
}
