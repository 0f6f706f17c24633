/*
 * Builds Open Graph share links and analytics ids. It fills numbered placeholders in per-item
 * templates with caller values, then prefixes the link with the current server base URL. Items are
 * found by id, and match-3 icons by type and key; each search returns the first match or null.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;

[CreateAssetMenu(menuName = "Settings/Sharing/OpenGraphSharingSettings")]
public class OpenGraphSharingSettings : ScriptableObject
{
    /// <summary>
    /// Each read overwrites the serialized default with the base URL from GeneralSettings, so the
    /// inspector value never reaches a link.
    /// </summary>
    public string ServerLink { get {
            serverLink = ResourceManager.GetGeneralSettings().GetBaseURL();
            return serverLink; } }
    [SerializeField]
    private string serverLink = "https://zoo-test.server.example/";
    public bool production;
    public string hashTag = "#FamilyZooTheStory";
    public string templateName = "template.html";
    public List<OpenGraphSharingInfoItem> items = new List<OpenGraphSharingInfoItem>();
    public List<OpenGraphMatch3SharingIconItem> match3Icons = new List<OpenGraphMatch3SharingIconItem>();

    public OpenGraphSharingInfoItem GetItem(string id)
    {
        return items.Find(x => x.id == id);
    }

    public OpenGraphMatch3SharingIconItem GetMatch3Icon(Match3Type match3Type, string match3Key)
    {
        return match3Icons.Find(x => x.match3Type == match3Type && x.match3Key == match3Key);
    }

    /// <summary>
    /// Keys fill {0} through {n-1}, and {n} then receives the current language. Example: template
    /// "share/{0}/{1}" with one key "zoo" becomes "share/zoo/" plus the language code, prefixed by
    /// ServerLink. An unknown id returns an empty string.
    /// </summary>
    public string GetCustomLink(string id, params object[] keys)
    {
        OpenGraphSharingInfoItem item = GetItem(id);
        if (item != null)
        {
            string ogUrl = item.ogUrl;
            for (int i = 0; i < keys.Length; i++)
            {
                ogUrl = ogUrl.Replace("{" + i + "}", keys[i].ToString());
            }
            ogUrl = ogUrl.Replace("{" + keys.Length + "}", Language.CurrentLanguage().ToString());
            return ServerLink + ogUrl;
        }
        return string.Empty;
    }

    /// <summary>
    /// Same placeholder filling as GetCustomLink, but without the language slot or server prefix.
    /// </summary>
    public string GetAnalyticsSourceId(string id, params object[] keys)
    {
        OpenGraphSharingInfoItem item = GetItem(id);
        if (item != null)
        {
            string analyticsSourceId = item.analyticsSourceId;
            for (int i = 0; i < keys.Length; i++)
            {
                analyticsSourceId = analyticsSourceId.Replace("{" + i + "}", keys[i].ToString());
            }
            return analyticsSourceId.ToString();
        }
        return string.Empty;
    }
}

/// <summary>
/// One shareable entry: its id, the Open Graph meta values for the page, its URL template and its
/// analytics id template.
/// </summary>
[System.Serializable]
public class OpenGraphSharingInfoItem
{
    public string id;
    public string ogTitle;
    public string ogUrl;
    public string ogImagePath;

    public string ogAppId = "YOUR_FACEBOOK_APP_ID";

    public string ogType = "website";

    public string ogSiteName = "Family Zoo: The Story";

    public string ogDescription;

    public string analyticsSourceId;
}

/// <summary>
/// Links a match-3 level type and key to the icon path used when that level is shared.
/// </summary>
[System.Serializable]
public class OpenGraphMatch3SharingIconItem
{
    public Match3Type match3Type;
    public string match3Key;
    public string match3IconPath;
}
