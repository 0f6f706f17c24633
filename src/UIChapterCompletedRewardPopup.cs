/*
 * Grants the chapter-completion reward. Opening shows the first product of the chapter's pack,
 * with its image and count, and prepares the share button. Closing reports Accepted, then uses the
 * gift and tracks it.
 */
using UnityEngine;
using UnityEngine.UI;

using ProductsPack = Products.ProductsPack;

using TMPro;
using Facebook.Unity;

public class UIChapterCompletedRewardPopup : UIPopupWindow
{
    public string chapter;

    private ProductsPack giftsPack;
    public TMP_Text cost;
    public Image contentImage;

    public GameObject buttonsBlock;
    public GameObject shareButtonsBlock;

    public UISharingFacebookButton shareButton;

    public string PackName
    {
        get
        {
            // Chapter "Forest" gives the pack name "ForestReward".
            return string.Format("{0}Reward", chapter);
        }
    }

    public ProductsPack GiftsPack
    {
        get
        {
            // The pack is fetched again from storage on every access.
            giftsPack = MonoSingleton<GameController>.Instance.ProductPackStorage.GetPack<ProductsPack>(PackName);
            return giftsPack;
        }
    }

    private Products.Product gift;
    private bool isSharing;

    public override void OpenWindow()
    {
        base.OpenWindow();

        gift = GiftsPack.Products[0];

        // Expects the product's UI to be a UIChapterRewardProduct.
        contentImage.sprite = (gift.Source.GetUI() as UIChapterRewardProduct).ChapterImage;

        cost.text = gift.Count.ToString();

        // With sharing enabled, this call shows the share block and flips isSharing to false. The
        // share result then calls SwitchButtonsPanel again, which brings up the normal buttons.
        // With sharing disabled the normal buttons show at once.
        isSharing = true;
        SwitchButtonsPanel();

        SetShareButton();
    }

    private void SetShareButton()
    {
        if (shareButton)
        {
            shareButton.SetCustomLink("Location", chapter);
            shareButton.callback = delegate (IShareResult result)
            {
                SwitchButtonsPanel();
            };
        }
    }

    public void SwitchButtonsPanel()
    {
        if (MonoSingleton<GameController>.Instance.GameSettings.sharingSettings.enableZooShare)
        {
            buttonsBlock.SetActive(!isSharing);
            shareButtonsBlock.SetActive(isSharing);

            isSharing = !isSharing;
        }
        else
        {
            buttonsBlock.SetActive(true);
            shareButtonsBlock.SetActive(false);
        }
    }

    public override void CloseWindow()
    {
        _callback(new PopupCallbackParameters
        {
            CallbackType = PopupCallbackType.Accepted
        });
        base.CloseWindow();

        // The gift is used only after the callback and the base close have run.
        gift.Use();
        gift.Track(ShopAction.Sourse2);
    }
}
