/*
 * Shows a mail reward's UI text, or hides the text object when that text is null or empty.
 */
using TMPro;
using UnityEngine;

public class UIRewardItem : MonoBehaviour
{
    public TMP_Text textElement;

    public void SetReward(MailRewardBase reward)
    {
        string text = reward.GetUIText();

        if (!string.IsNullOrEmpty(text))
        {
            textElement.gameObject.SetActive(true);
            textElement.text = text;
        }
        else
        {
            textElement.gameObject.SetActive(false);
        }
    }
}
