/*
 * Shows a hint text and closes itself after a delay, two seconds unless a time is passed.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class UIHintPopup : UIPopupWindow
{
    [Header("HintPopup")]
    public TMP_Text mainTextElement;

    private Coroutine coroutine;
    
    public void OpenPopup(Action<PopupCallbackParameters> callback, string mainText, float time = 2f)
    {
        base.OpenPopup(callback, false);
        mainTextElement.text = mainText;
        // Reopening while a timer is running cancels it, so the new text gets its full delay and
        // is not closed early by the old timer.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(WaitAndClose(time));
    }

    private IEnumerator WaitAndClose(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        CloseWindow();
    }
}
