namespace CyleTra
{
    /// <summary>
    /// Tracked when the player has watched the configured number of rewarded ads.
    /// </summary>
    public class TrackerAdsEvent : TrackerEvent
    {
        public int adsWatched;

        public TrackerAdsEvent()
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

            return stats != null && stats.adsWatched >= adsWatched;
        }
    }
}
