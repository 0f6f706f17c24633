/*
 * Wraps Android-side queries behind static methods and caches their results in static fields. The
 * advertising id arrives asynchronously: RequestAdvertisingIdAsync hands Unity a callback, and
 * GetAdvertisingId returns null until that callback has stored a value. The install referrer is
 * fetched from Java on the first call only, forwarded to the Adjust default instance, and returned
 * from the cache after that. The OS version is cut out of SystemInfo.operatingSystem with a regex.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public static class AndroidUtils
{
    /// <summary>
    /// Set before the Java calls, so the referrer lookup runs once per process, and later calls
    /// return the cached value even when it is null.
    /// </summary>
    private static bool _installReferrerReceived = false;
    private static string _installReferrer = null;
    private static string _advertisingId = null;
    /// <summary>
    /// Group 1 holds the version after the prefix, e.g. "Android OS 9.0 / API-28" gives "9.0", with
    /// an optional third part such as "9.0.1".
    /// </summary>
    private static Regex _osVersionRegex = new Regex(@"Android OS (\d+\.\d+(\.\d+)?)");

    public static string GetAdvertisingId()
    {
        return _advertisingId;
    }

    /// <summary>
    /// The delegate is created once and kept in a static field, so every request passes the same
    /// callback instance.
    /// </summary>
    public static void RequestAdvertisingIdAsync()
    {
        if (onGetAdvertisingId == null)
        {
            onGetAdvertisingId = OnGetAdvertisingId;
        }

        Application.RequestAdvertisingIdentifierAsync(onGetAdvertisingId);
    }

    public static string GetInstallReferrer()
    {
        if (!_installReferrerReceived)
        {
            _installReferrerReceived = true;

            // The current activity is passed both to the Java ReferrerReceiver and to the Adjust
            // sendReferrer call.
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass receiver = new AndroidJavaClass("play.war.backoffice.utilities.ReferrerReceiver");
            _installReferrer = receiver.CallStatic<string>("getReferrer", activity);
            AndroidJavaClass adjust = new AndroidJavaClass("com.adjust.sdk.Adjust");
            AndroidJavaObject adjustInstance = adjust.CallStatic<AndroidJavaObject>("getDefaultInstance");
            adjustInstance.Call("sendReferrer", _installReferrer, activity);
        }

        Debug.LogFormat("GET INSTALL REFERRER {0}", _installReferrer ?? "null");
        return _installReferrer;
    }

    public static string GetAndroidOSVersion()
    {
        var version = SystemInfo.operatingSystem;
        var match = _osVersionRegex.Match(version);

        // If nothing matches, the whole operatingSystem string is returned unchanged.
        if (match.Success)
        {
            version = match.Groups[1].Value;
        }

        return version;
    }

    /// <summary>
    /// Stores the id even when errorMsg is set; trackingEnabled and errorMsg are only logged.
    /// </summary>
    private static void OnGetAdvertisingId(string advertisingId, bool trackingEnabled, string errorMsg)
    {
        _advertisingId = advertisingId;
        Debug.LogFormat("ADVERTISING ID RECEIVED {0}, {1}, {2}", _advertisingId, trackingEnabled, errorMsg);
    }

    private static Application.AdvertisingIdentifierCallback onGetAdvertisingId;
}
