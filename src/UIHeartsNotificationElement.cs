/*
 * A badge that shows a message count only while the count is positive, and opens the lives inbox
 * popup when clicked.
 */
using TMPro;
using UnityEngine;

public class UIHeartsNotificationElement : MonoBehaviour
{
    public TMP_Text heartsMessagesTextElement;
    private int MessagesCount;

    public void UpdateElement(int MessagesCount)
    {
        // A zero or negative count hides the badge instead of showing 0.
        if (MessagesCount > 0)
        {
            gameObject.SetActive(true);
            heartsMessagesTextElement.text = MessagesCount.ToString();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OnButtonClick()
    {
        var window = MonoSingleton<UIMainController>.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
        window.OpenPopup(null, false);
    }
}
