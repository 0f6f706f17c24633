// Stand-in for the AppsFlyer Unity SDK's static AppsFlyer class (attribution): it keeps its settings
// and accepts events; nothing is sent anywhere. The game's own AppsFlyerTracker files stay.
using System.Collections.Generic;

public static class AppsFlyer
{
    internal static string devKey;
    internal static string appId;
    internal static string customerUserId;

    public static void setAppsFlyerKey(string key)
    {
        devKey = key;
    }

    public static void setAppID(string id)
    {
        appId = id;
    }

    // Starts tracking; conversion data would come back to the named callback object, but with no
    // attribution server there is none.
    public static void init(string key, string callbackObject)
    {
        devKey = key;
    }

    public static void setCustomerUserID(string id)
    {
        customerUserId = id;
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
    }
}
