/*
 * Customizes a sharing window: it fills an image from a sprite asset and gives the share button a
 * custom link keyed by the shared item's id.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInviteFriendsFBSharingWindow : UIFBSharingWindow
{
    [Header("UIInviteFriendsFBSharingWindow")]
    public Image match3Image;
    public AssetBundleSprite spriteData;

    protected override void SetShareItem()
    {
        match3Image.sprite = spriteData.GetSource();
        base.SetShareItem();
    }
    protected override void SetShareButton()
    {
        m_ShareButton.SetCustomLink(m_ShareItemId);
        base.SetShareButton();
    }
}
