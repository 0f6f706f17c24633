/*
 * Shows a Mail in a popup. OpenMailPopup fills the elements through SetMail before it opens the
 * popup with the callback. SetMail takes its text from the "Mails" language sheet and the image
 * from the common resources bundle. Closing drops the mail and reports Accepted to the callback
 * once.
 */
using Assets.Scripts.Core;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBaseMailPopup : UIPopupWindow
{
    public Image mailImage;
    public TMP_Text titleTextElement;
    public TMP_Text[] textElements;
    public TMP_Text buttonTextElement;
    public GameObject goCost;
    public TMP_Text costTextElement;
    protected Mail _mail;

    public override void CloseWindow()
    {
        _mail = null;
        // The callback is cleared after it is invoked, so a second close does not fire it again.
        if (_callback != null)
        {
            _callback(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
            _callback = null;
        }
        base.CloseWindow();
    }

    public void OpenMailPopup(Mail mail, System.Action<PopupCallbackParameters> callback)
    {
        SetMail(mail);
        OpenPopup(callback);
    }

    protected virtual void SetMail(Mail mail)
    {
        _mail = mail;
        // The image, title, button and cost elements are optional per prefab. textElements is not
        // null-checked and must be assigned.
        if (mailImage != null)
        {
            mailImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "MailSprites", _mail.UISpriteName, "png", false);
        }
        if (titleTextElement != null)
        {
            titleTextElement.text = Language.Get(_mail.TitleTextKey, "Mails");
        }
        for (int i = 0; i < textElements.Length; i++)
        {
            // Body keys are the mail text key plus the line index. A key "M" with three elements
            // looks up "M.0", "M.1" and "M.2".
            string lineKey = string.Format("{0}.{1}", _mail.MailTextKey, i);
            if (Language.Has(lineKey, "Mails"))
            {
                string lineText = Language.Get(lineKey, "Mails");
                textElements[i].text = TextUtils.ReplaceDialogueTextByUserInput(lineText);
            }
            else
            {
                // Missing lines are blanked so text left from an earlier mail does not remain.
                textElements[i].text = string.Empty;
            }
        }
        if (buttonTextElement != null)
        {
            buttonTextElement.text = Language.Get(_mail.ButtonTextKey, "Mails");
        }
        if (goCost != null)
        {
            // Only the first coin reward is shown. A mail without one hides the cost.
            CoinsMailReward coinsMailReward = _mail.Rewards.FirstOrDefault(x => x is CoinsMailReward) as CoinsMailReward;
            if (coinsMailReward != null)
            {
                goCost.SetActive(true);
                // costTextElement must be assigned whenever goCost is.
                costTextElement.gameObject.SetActive(true);
                costTextElement.text = coinsMailReward.Coins.ToString();
            }
            else
            {
                goCost.SetActive(false);
                costTextElement.gameObject.SetActive(false);
            }
        }
    }
}
