/*
 * Holds build and environment settings. The environment picks the server URL and decides whether
 * debug and test switches are honoured. Server-driven debug and test flags are not saved with the
 * asset; the debug flag is persisted in PlayerPrefs through SetServerDebugMode and reloaded by
 * UpdateServerDebugMode. The protocol choice is also kept in PlayerPrefs and cached after its
 * first read.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class GeneralSettings : ScriptableObject
{
    /// <summary>
    /// The numeric values index serverBaseUrls and mirrorServerBaseUrls, so both arrays need
    /// entries at 0, 1 and 2.
    /// </summary>
    public enum Environment {
        Development = 0,
        Production = 1,
        Office = 2
    }

    public bool DontEncryptLocalSaves;

    public bool disableAssetBundlesInEditMode = true;
    [System.NonSerialized]
    public bool serverDebugMode;
    [System.NonSerialized]
    public bool serverTestMode;

   
    
    [Tooltip("ON - Enable DEEP LOGS\nOff - Disable DEEP LOGS")]
    [SerializeField]
    private bool _debugMode;
    /// <summary>
    /// The server flag turns deep logs on even in production. Otherwise production disables them,
    /// and other environments use the inspector value.
    /// </summary>
    public bool DebugMode 
    {
        get 
        {
			if (serverDebugMode){
				return true;        
			}
			if (IsProductionBuild()) {
				return false;
			}
            return _debugMode;
        }
    }

    [SerializeField]
    private bool _emptySceneMode;
    public bool EmptySceneMode
    {
        get { return false; }
    }

    public bool dontLoadServerSave;

    public bool disableServerInEditMode;

    public int cacheExpirationDelay;

    public string version = "1.0.0";

    public enum MajorBundleVersion
    {
        Test = 1,
        Dev = 2,
        Staging = 3,
        Production = 4
    }
    public MajorBundleVersion majorBundleVersion;

    public int bundleVersion;
    public static int BUNDLE_VERSION_ITERATION = 10;
    /// <summary>
    /// Example: Staging (3) with bundleVersion 7 gives 3 + 7 * 10 = 73.
    /// </summary>
    public int MajorBundleVersionInt { get { return (int)majorBundleVersion + bundleVersion * BUNDLE_VERSION_ITERATION; } }

    public string androidVersionCode;
    public string iosBuildNumber;
    public string webglBuildNumber;

    public bool IsProductionBuild()
    {
        return environment == Environment.Production;
    }

    public string[] serverBaseUrls;
    public string[] mirrorServerBaseUrls;

    public Environment environment;
    public string newUserName;

	public ConditionsObject forceStreamingBundlesCondition;

    public bool ForceStreamingBundles {
        get {
            return forceStreamingBundlesCondition != null && forceStreamingBundlesCondition.GetState();
        }
    } 

    private const string HTTPS_KEY = "httpsKey";
    private int? _https;
    public bool UseHTTP
    {
        get
        {
            // Read from PlayerPrefs once, then cached. A missing key reads as 0, which means
            // HTTPS.
            if (!_https.HasValue)
            {
                _https = PlayerPrefs.GetInt(HTTPS_KEY);
            }

            return _https == 1;
        }

        private set
        {
            _https = value ? 1 : 0;
            PlayerPrefs.SetInt(HTTPS_KEY, _https.Value);
        }
    }

    public void SwithToHttpProtocol(bool value)
    {
        Debug.LogWarning(string.Format("SwithToHttpProtocol {0}", value));
        UseHTTP = value;
    }

    public string GetBaseURL()
    {
        // A value of true picks the mirror server list instead of the main one.
        return UseHTTP ? mirrorServerBaseUrls[(int)environment] : serverBaseUrls[(int)environment];
    }

    public string GetVersionText()
    {
        int bundleValue = MajorBundleVersionInt;
        return string.Format("{0} ({1}) bv={2}", Application.version, androidVersionCode, bundleValue);
    }

    public int GetBuildNumber()
    {
        // Convert.ToInt32 throws FormatException for a non-numeric code.
        return System.Convert.ToInt32(androidVersionCode);
    }

    public static bool IsAmazonBuild()
    {
        return StandardPurchasingModule.Instance().appStore == AppStore.AmazonAppStore;
    }

    public const string DEBUG_MODE_PLAYER_PREFS_KEY = "DebugModePlayerPrefsKey";

    public void SetServerDebugMode(bool value)
    {
        serverDebugMode = value;
        PlayerPrefs.SetInt(DEBUG_MODE_PLAYER_PREFS_KEY, serverDebugMode ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void UpdateServerDebugMode()
    {
        // Any stored value above zero counts as on; an absent key leaves the flag off.
        serverDebugMode = PlayerPrefs.GetInt(DEBUG_MODE_PLAYER_PREFS_KEY) > 0;
    }


}
