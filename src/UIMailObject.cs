/*
 * Base and concrete views for a mail popup. SetOrigin stores the MailInfo, and each subclass fills
 * its texts and images from it: the letter text comes from the "Mails" sheet under key plus
 * ".LetterText", and the sender icon comes from an asset bundle. The action button closes the
 * MailPopup window; the rewards view first uses and tracks each product in its pack. SetOrigin
 * must run before the button is clicked, because the rewards view reads the pack stored there.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using Mails;
using Products;

public abstract class UIMailObject : MonoBehaviour
{
    private MailInfo origin;

    public virtual void SetOrigin(MailInfo originInfo)
    {
        origin = originInfo;
    }

    public virtual MailInfo GetOrigin()
    {
        return origin;
    }

    public abstract void OnActionButtonClick();

    protected virtual void CloseWindow()
    {
        // Finds the popup by window name and logs an error when it is not found.
        var popup = UIMainController.Instance.GetWindow<UIMailPopup>("MailPopup");
        if (popup)
        {
            popup.CloseWindow();
        }
        else
        {
            Debug.LogErrorFormat("{0} is null", "MailPopup");
        }
    }
}

public class UIMailWithPhoto : UIMailObject
{
    public TMP_Text letterText;
    public Image senderImage;
    public Image mainImage;

    public override void SetOrigin(MailInfo originInfo)
    {
        // Expects a MailWithPhoto; the photo comes from its own bundle and path, like the sender
        // icon.
        var mail = originInfo as MailWithPhoto;
        base.SetOrigin(mail);

        // For example, key "welcome" looks up "welcome.LetterText" in the "Mails" sheet.
        letterText.text = Language.Get(originInfo.key + ".LetterText", "Mails");
        senderImage.sprite = AssetBundlesLoader.Instance.GetBundleAsset<Sprite>(mail.senderIconBundle, mail.senderIconPath);
        mainImage.sprite = AssetBundlesLoader.Instance.GetBundleAsset<Sprite>(mail.photoBundle, mail.photoPath);
    }

    public override void OnActionButtonClick()
    {
        CloseWindow();
    }
}

public class UIMailWithRewards : UIMailObject
{
    public TMP_Text letterText;
    public Image senderImage;
    public Transform layout;
    public TMP_Text plus;

    private ProductsPack pack;

    public override void SetOrigin(MailInfo originInfo)
    {
        var mail = originInfo as MailWithRewards;
        base.SetOrigin(mail);

        letterText.text = Language.Get(mail.key + ".LetterText", "Mails");
        pack = mail.giftsPack;

        // Clones one UI per product in pack order, each from its source's UI prefab with Origin
        // set, and places a plus label between neighbours; three products give product, plus,
        // product, plus, product.
        for (int i = 0, l = pack.Products.Count; i < l; i++)
        {
            gameObject.InstantiateClone<UIBaseProduct>(pack.Products[i].Source.GetUI(), layout, Sibling.SetAsLastSibling).Origin = pack.Products[i];
            if (i < l - 1)
            {
                // The clone of the plus label is activated, so the template can stay hidden.
                gameObject.InstantiateClone<TMP_Text>(plus, layout, Sibling.SetAsLastSibling).gameObject.SetActive(true);
            }
        }

        senderImage.sprite = AssetBundlesLoader.Instance.GetBundleAsset<Sprite>(mail.senderIconBundle, mail.senderIconPath);
    }

    public override void OnActionButtonClick()
    {
        // Uses the pack stored by SetOrigin; null entries are skipped, and each product is used
        // and then tracked as a pickup_mail action.
        for (int i = 0, l = pack.Products.Count; i < l; i++)
        {
            var prod = pack.Products[i];
            if (prod != null)
            {
                prod.Use();

                prod.Track(Extensions.Actions.pickup_mail);
            }
        }

        CloseWindow();
    }
}

public class UIMailWithText : UIMailObject
{
    public TMP_Text letterText;
    public TMP_Text mainText;
    public Image senderImage;

    public override void SetOrigin(MailInfo originInfo)
    {
        var mail = originInfo as MailWithText;
        base.SetOrigin(mail);

        letterText.text = Language.Get(mail.key + ".LetterText", "Mails");
        // The Text field is itself a localization key in the "Mails" sheet, not the displayed
        // text.
        mainText.text = Language.Get(mail.Text, "Mails");
        senderImage.sprite = AssetBundlesLoader.Instance.GetBundleAsset<Sprite>(mail.senderIconBundle, mail.senderIconPath);
    }

    public override void OnActionButtonClick()
    {
        CloseWindow();
    }
}
