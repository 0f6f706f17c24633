namespace CyleTra
{
    /// <summary>
    /// Tracked once the configured number of whole days has passed since the first entry.
    /// </summary>
    public class TrackerDayEvent : TrackerEvent
    {
        public int days;

        public TrackerDayEvent()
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

            return stats != null && stats.days >= days;
        }
    }
}
