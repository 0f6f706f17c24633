/*
 * Confirmation popup that opens with a callback and then shows the given main text.
 */
using TMPro;
using UnityEngine;

public class UIDeleteReferrerPopup : UIPopupWindow
{
    [SerializeField]
    private TMP_Text mainTextElement;

    public void OpenPopup(System.Action<PopupCallbackParameters> callback, string mainText)
    {
        base.OpenPopup(callback);
        mainTextElement.text = mainText;
    }
}
