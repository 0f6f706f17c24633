namespace CyleTra
{
    /// <summary>
    /// Tracked when the player connects to Facebook; the controller checks it only then.
    /// </summary>
    public class TrackerFacebookLoginEvent : TrackerEvent
    {
        public TrackerFacebookLoginEvent()
        {
        }

        public override bool IsReady()
        {
            return true;
        }
    }
}
