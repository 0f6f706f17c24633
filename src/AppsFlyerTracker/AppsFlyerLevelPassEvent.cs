namespace AppsFlyerTracker
{
	/// <summary>
	/// Appsflyer level pass event.
	/// </summary>
	public class AppsFlyerLevelPassEvent : AppsFlyerEvent
	{
		/// <summary>
		/// Check event is reday to sent.
		/// </summary>
		public override bool IsReady()
		{
			// Always ready, so it is sent on every completed level unless ShouldBeSaved limits it
			// to once.
			return true;
		}
	}
}
