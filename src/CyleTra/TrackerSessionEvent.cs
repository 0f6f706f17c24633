namespace CyleTra
{
    /// <summary>
    /// Tracked when the player has played the configured number of sessions.
    /// </summary>
    public class TrackerSessionEvent : TrackerEvent
    {
        public int sessionsCount;

        public TrackerSessionEvent()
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

            return stats != null && stats.sessionsCount >= sessionsCount;
        }
    }
}
