namespace CyleTra
{
    /// <summary>
    /// Tracked when the player uses the configured business (any business when businessId is
    /// empty); the controller holds the used business only while it checks its events.
    /// </summary>
    public class TrackerUseBusinessEvent : TrackerEvent
    {
        public string businessId;

        public TrackerUseBusinessEvent()
        {
        }

        public override bool IsReady()
        {
            Business.BusinessItem item = null;
            MonoSingleton<AnalyticsController>.Instance.Call<CyleTraController>(
                x =>
                {
                    item = x.lastBusinessItem;
                });

            return item != null && (string.IsNullOrEmpty(businessId) || item.id == businessId);
        }
    }
}
