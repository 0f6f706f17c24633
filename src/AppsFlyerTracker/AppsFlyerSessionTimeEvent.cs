namespace AppsFlyerTracker
{
    /// <summary>
    /// Appsflyer session time event.
    /// </summary>
    public class AppsFlyerSessionTimeEvent : AppsFlyerEvent
    {
        /// <summary>
        /// Check event is reday to sent.
        /// </summary>
        public override bool IsReady()
        {
            // Always ready. SessionTime fills in Duration before sending.
            return true;
        }
    }
}
