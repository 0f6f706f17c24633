/*
 * The follow button opens the game's Facebook page in a new tab and records that the player
 * followed it.
 */
using Assets.Scripts.Core;
using UnityEngine;

public class UIFollowUsPopup : UIPopupWindow
{
    public void FollowButtonAction()
    {
        AppUtils.OpenLinkInNewTab("https://www.facebook.com/examplegamepage/", false);
        MonoSingleton<StorageController>.Instance.Progress.EverFollowUs = true;
    }
}
