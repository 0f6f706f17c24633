using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/MoreGamesDatabase")]
public class MoreGamesDatabase : ScriptableObject
{
    public List<ItemInfo> items;
}

[System.Serializable]
public class ItemInfo
{
    public string name;
    public string urlAndroid;
    public string urlIos;
    public string urlSite;
    public AssetBundleSprite imageLink;

    /// <summary>
    /// Amazon builds get urlSite, iOS builds get urlIos, and every other build gets urlAndroid.
    /// </summary>
    public string GetUrl()
    {
        if (GeneralSettings.IsAmazonBuild())
        {
            return urlSite;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return urlIos;
        }

        return
            urlAndroid;
    }
}
