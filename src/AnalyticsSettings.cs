using UnityEngine;
using System.Linq;

public class AnalyticsSettings : ScriptableObject
{
	[System.Serializable]
	public class PlatformSettings
	{
		public string platformId;
		public int gameId;
		public AnalyticsEnums.SNTypeEnum snType;
		public AnalyticsEnums.ClientType clientType;
	}

	[System.Serializable]
	public class SoomlaTraceBackSettings
	{
		public string appKey = "YOUR_SOOMLA_APP_KEY";
        
    }

	[System.Serializable]
	public class BraredexBackofficeSettings
	{
		[SerializeField] private bool logEnable = false;
		[SerializeField] private string urlTest;
		[SerializeField] private string urlProd;
		[SerializeField] private string authorizationTokenTest;
		[SerializeField] private string authorizationTokenProd;
        [SerializeField]
        private bool encryptData;
        [SerializeField]
        private float updateTime = 30f;

		public float UpdateTime { get { return updateTime; } }
        /// <summary>
        /// The token is picked from the build type on each read, so test and production builds
        /// never share credentials.
        /// </summary>
        public string AuthorizationToken { get { return ResourceManager.GetGeneralSettings().IsProductionBuild() ? authorizationTokenProd : authorizationTokenTest; } }
        public bool EncryptData
        {
            get
            {
                // A production build outside server test mode always encrypts; the serialized flag
                // only counts in test setups.
                if (ResourceManager.GetGeneralSettings().IsProductionBuild() && !ResourceManager.GetGeneralSettings().serverTestMode)
                {
                    return true;
                }
                else
                {
                    return encryptData;
                }
            }
        }

        public bool LogEnable
        {
            get
            {
                // Logging is forced off in production unless server test mode is on; the inspector
                // value applies only otherwise.
                if (ResourceManager.GetGeneralSettings().IsProductionBuild() && !ResourceManager.GetGeneralSettings().serverTestMode)
                {
                    return false;
                }
                else
                {
                    return logEnable;
                }
            }
        }

        public string url { get { return ResourceManager.GetGeneralSettings().IsProductionBuild() ? urlProd : urlTest; } }
    }

	[System.Serializable]
	public class DorneroBackofficeSettings
	{
        [SerializeField] private bool logEnable = false;
		
		public bool LogEnable
		{
			get
			{
                // Unlike the Braredex settings, server test mode does not re-enable logging here.
                if(ResourceManager.GetGeneralSettings().IsProductionBuild()) { 
                    return false;
                }
                else
                {
                    return logEnable;
                }
			}
		}
	}

	[System.Serializable]
	public class DevToDevSettings
	{
	
	}

	[System.Serializable]
	public class AdjustSettings
	{
		[Header("SDKOptions")]
		[SerializeField] private bool eventBuffering = false;
		[SerializeField] private bool sendInBackGround = false;

		[Header("AppKeys")]
		[SerializeField] private string androidAppKey;
		[SerializeField] private string iosAppKey;
		[SerializeField] private string webAppKey;

		[Header("AppSecrets")]
		[SerializeField] private AppSecret androidAppSecret;
		[SerializeField] private AppSecret iosAppSecret;
		[SerializeField] private AppSecret webAppSecret;

		[SerializeField]
		private bool launchDeferredDeepLink = true;

		[SerializeField]
		private com.adjust.sdk.AdjustLogLevel logLevel = com.adjust.sdk.AdjustLogLevel.Info;

		public bool EventBuffering
		{
			get { return eventBuffering; }
		}

		public bool SendInBackGround
		{
			get { return sendInBackGround; }
		}
			
		public bool LaunchDeferredDeepLink
		{
			get { return launchDeferredDeepLink; }
		}

		public com.adjust.sdk.AdjustLogLevel LogLevel
		{
			get { return logLevel; }
		}

		/// <summary>
		/// Returns the key for the build platform: iOS, web, or the Android key otherwise.
		/// </summary>
		public string AppKey
		{
			get
			{
#if UNITY_IOS
				return iosAppKey;
#elif UNITY_WEBGL || UNITY_WEBPLAYER
				return webAppKey;
#else
				return androidAppKey;
#endif
			}
		}

		/// <summary>
		/// Returns the secret for the build platform, as AppKey does.
		/// </summary>
		public AppSecret AppSecrets
		{
			get
			{
#if UNITY_IOS
				return iosAppSecret;
#elif UNITY_WEBGL || UNITY_WEBPLAYER
				return webAppSecret;
#else
				return androidAppSecret;
#endif
			}
		}

		[System.Serializable]
		public class AppSecret
		{
			public long secretId;
			public long info1;
			public long info2;
			public long info3;
			public long info4;
		}
	}

    [SerializeField] private PlatformSettings[] _platformSettings;
    [SerializeField] private SoomlaTraceBackSettings _soomlaTraceBackSettings;

	public BraredexBackofficeSettings braredexSettings;
	public DevToDevSettings devToDevSettings;
	public DorneroBackofficeSettings dorneroSettings;
	public CyleTra.CyleTraSettings cyleTraSettings;
	public AdjustSettings adjustSettings;
	public AppsFlyerTracker.AppsFlyerEventSettings appsFlyerSettings;
    public FacebookTracker.FacebookEventSettings facebookEventSettings;
    [SerializeField] private bool disable = true;

	public bool Disable
	{
		get
		{
			// Production builds ignore the serialized flag, so tracking cannot be switched off
			// there.
			if (ResourceManager.GetGeneralSettings().IsProductionBuild())
			{
				// Access tracking in the product.
				return false;
			}

			return disable;
		}
	}

	public PlatformSettings GetPlatformSettings(string platformId)
	{
		// Returns null when no entry matches; throws if platformId is null, since Equals is called
		// on it.
		return _platformSettings.FirstOrDefault(x => platformId.Equals(x.platformId));
	}

    public SoomlaTraceBackSettings GetSoomlaTraceBackSettings()
    {
        return _soomlaTraceBackSettings;
    }

}
