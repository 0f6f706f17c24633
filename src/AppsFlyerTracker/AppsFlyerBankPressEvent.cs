using System.Collections.Generic;

namespace AppsFlyerTracker
{
	/// <summary>
	/// Appsflyer bank press event.
	/// </summary>
	public class AppsFlyerBankPressEvent : AppsFlyerEvent
	{
		public List<string> allowedOpenTypes;
		
		/// <summary>
		/// Check event is reday to sent.
		/// </summary>
		public override bool IsReady()
		{
			// Always ready. The open-type filter is applied in AppsFlyerController.BankOpen.
			return true;
		}
	}
}
