/*
 * A letterbox-style blackout made of two panels that slide in by tweening their anchors. The top
 * panel's lower edge moves from 1 to 0.45 and the bottom panel's upper edge from 0 to 0.55. The
 * two overlap in the middle, so the screen is fully covered.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBlackoutScreen : MonoBehaviour
{
	public TMP_Text textElement;
    public RectTransform bottomBlind;
    public RectTransform topBlind;
    private Tweener _topTweener;
    public float animDuration = 1;

    public void Show(string textKey)
    {
       gameObject.SetActive(true);
        // The localized text is assigned but kept hidden until the blinds have closed. An empty
        // key clears the text, and ShowTextElement then leaves it hidden.
        if(!string.IsNullOrEmpty(textKey))
        {
            textElement.gameObject.SetActive(false);
            textElement.text = Language.Get(textKey, "Dialogues");            
        }
        else
        {
            textElement.text = string.Empty;
        }

        // The starting anchors are reset first, so each Show animates from fully open whatever
        // state the blinds were in.
        topBlind.anchorMin = new Vector2(0, 1);
        DOTween.To(() => topBlind.anchorMin, (v2) => topBlind.anchorMin = v2, new Vector2(0, 0.45f), animDuration);

        bottomBlind.anchorMax = new Vector2(1, 0);
        _topTweener = DOTween.To(() => bottomBlind.anchorMax, (v2) => bottomBlind.anchorMax = v2, new Vector2(1, 0.55f), animDuration);
        // Only the bottom blind's tween carries the callback. Both tweens use animDuration, so
        // they end together.
        _topTweener.OnComplete(ShowTextElement);
    }

    public void Hide() {

        textElement.gameObject.SetActive(false);

        DOTween.To(() => topBlind.anchorMin, (v2) => topBlind.anchorMin = v2, new Vector2(0, 1), animDuration);

        _topTweener = DOTween.To(() => bottomBlind.anchorMax, (v2) => bottomBlind.anchorMax = v2, new Vector2(1, 0), animDuration);
        // The object is deactivated only once the blinds have fully opened again.
        _topTweener.OnComplete(SetGameObjectNotActive);
    }

    private void ShowTextElement()
    {
        if(!string.IsNullOrEmpty(textElement.text))
        {
            textElement.gameObject.SetActive(true);
        }
    }

    private void SetGameObjectNotActive()
    {
        gameObject.SetActive(false);
    }
}
