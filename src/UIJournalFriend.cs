/*
 * Shows one journal friend. It loads the friend's current sprite from the common resources asset
 * bundle and sets the label to the localized name, or to the unavailable name while the friend is
 * locked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

public class UIJournalFriend : UIObject<JournalFriend>
{
    public Image photoImage;
    public TMP_Text textElement;

    /// <summary>
    /// Refreshes as soon as a friend is assigned, so a new element never shows stale content.
    /// </summary>
    protected override void OnOriginSet()
    {
        UpdateImage();
    }

    public void UpdateImage()
    {
        photoImage.sprite = AssetBundlesLoader.Instance.GetResourceAsset<Sprite>("commonresources",  "JournalFriends", Origin.CurrentSpriteName, "png", true);
        textElement.text = !Origin.Unlocked ? Origin.UnavailableName : Origin.LocalizedName;
    }
}
