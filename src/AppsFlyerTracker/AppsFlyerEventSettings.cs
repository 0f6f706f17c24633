using System.Collections.Generic;
using UnityEngine;

namespace AppsFlyerTracker
{
	/// <summary>
	/// Appsflyer event settings.
	/// </summary>
	[CreateAssetMenu(menuName = "Settings/AppsFlyerSettings")]
	public class AppsFlyerEventSettings : ScriptableObject
	{
		/// <summary>
		/// AppsFlyer key.
		/// </summary>
		public string appsFlyerKey;

	    /// <summary>
	    /// iOS ID.
	    /// </summary>
	    public string appsIosFlyerAppId;

	    /// <summary>
	    /// Android flyer ID.
	    /// </summary>
	    public string appsAndroidFlyerAppId;

        /// <summary>
        /// Android flyer amazon ID.
        /// </summary>
	    public string appsFlyerAmazonAppId;

        /// <summary>
        /// Check sandbox.
        /// </summary>
        [SerializeField]
        bool sandBox;

		/// <summary>
		/// Check log enable.
		/// </summary>
		[SerializeField]
		bool logEnable;

		/// <summary>
		/// Always false in a production build unless serverTestMode is on, whatever logEnable is
		/// serialized as.
		/// </summary>
		public bool LogEnable
		{
			get
			{
				if (ResourceManager.GetGeneralSettings().IsProductionBuild() && !ResourceManager.GetGeneralSettings().serverTestMode)
				{
					return false;
				}

				return logEnable;
			}
		}

		/// <summary>
		/// The same rule as LogEnable. Sandbox can only be on outside production or with
		/// serverTestMode.
		/// </summary>
		public bool SandBox
		{
			get
			{
                if (ResourceManager.GetGeneralSettings().IsProductionBuild() && !ResourceManager.GetGeneralSettings().serverTestMode)
				{
					return false;
				}

				return sandBox;
			}
		}

		/// <summary>
		/// Events list.
		/// </summary>
        public List<AppsFlyerEvent> events = new List<AppsFlyerEvent>();
	}
}
