/*
 * Shows which soft currency the player received: it sets every icon and localized text from
 * currencyType and scales a set of rects in one after another. Continue closes the popup and
 * starts a match-3 mode chosen by the currency. OpenWindow must run first, because it fetches the
 * game UI and currency item that the other methods use.
 */
using DG.Tweening;
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIReceiveCurrencyPopup : UIBaseReceiveCurrencyPopup
{
    private UIGameWindow gameUI;
    private UICurrencyItem currencyItem;

    /// <summary>
    /// Holds only the most recently created tween.
    /// </summary>
    private Tween tween;

    public Image[] currencyIcons;
    public TMP_Text[] currencyReceiveTexts;
    public TMP_Text[] currencyCompleteTasksTexts;

    public RectTransform[] toTween;
    public float duration = 0.5f;

    public override void OpenWindow()
    {
        base.OpenWindow();
        gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        currencyItem = gameUI.currencyController.GetCurrencyItem(currencyType);
        // Splits one second across the rects; four rects give 0.25 s each.
        duration = 1f / toTween.Length;

        SetCurrencyIcons();
        SetTexts(currencyReceiveTexts, "ReceiveCurrencyPopup.Receive.{0}");
        SetTexts(currencyCompleteTasksTexts, "ReceiveCurrencyPopup.CompleteTasks.{0}");
        SetTween();
    }

    private void SetCurrencyIcons()
    {
        foreach(var icon in currencyIcons)
        {
            icon.sprite = currencyItem.GetIcon().sprite;
        }
    }

    private void SetTexts(TMP_Text[] texts, string key)
    {
        foreach (var text in texts)
        {
            // Stars, for example, formats to "ReceiveCurrencyPopup.Receive.Stars".
            text.text = Language.Get(string.Format(key, currencyType.ToString()));
        }
    }

    public void SetTween()
    {
        ResetTween();

        for (int i = 0, count = toTween.Length; i < count; ++i)
        {
            var rtf = toTween[i];
            // Rect i grows from zero to full scale after a delay of i × duration, so with four
            // rects they start at 0, 0.25, 0.5 and 0.75 s.
            tween = rtf.DOScale(1, duration).SetDelay(duration * i);
            tween.Play();
        }
    }

    private void ResetTween()
    {
        for (int i = 0, count = toTween.Length; i < count; ++i)
        {
            // Scale is reset to (0,0,1) so each run of SetTween grows from zero.
            toTween[i].localScale = new Vector3(0, 0, 1);
        }

        tween.Kill();
    }

    public void OnContinueButtonClick()
    {
        ResetTween();
        CloseWindow();
        switch (currencyType)
        {
            case SoftCurrencyType.Stars:
                gameUI.OnStartMatch3ButtonClick();
                break;
            case SoftCurrencyType.Materials:
                // When UnlockAnyAnimalArea returns false, the max-level popup opens instead of
                // starting an Additional level.
                if (!GameController.Instance.Journal.UnlockAnyAnimalArea())
                    UIMainController.Instance.GetWindow<UIMaxMatch3LevelPopup>("MaxMatch3LevelPopup").OpenWindow("UnlockMaterialMatch3");
                else
                    gameUI.OnStartMatch3ButtonClick(Match3Type.Additional, currencyType.ToString());
                break;
            // Any currency other than Stars or Materials starts an Event level.
            default:
                gameUI.OnStartMatch3ButtonClick(Match3Type.Event, currencyType.ToString());
                break;
        }
    }
}
