/*
 * A window that shows a title and up to three coin bonus amounts. SetData must be called before
 * the window is shown, since it copies the values into fields and pushes them into the UI
 * elements.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3ToScreenWindow : UIBaseWindow
{
    [HideInInspector]
    public string text;
    [HideInInspector]
    public float levelBonusCount;
    [HideInInspector]
    public float moveBonusCount;
    [HideInInspector]
    public float timerBonusCount;
    public TMP_Text titleText;
    public UICurrencyItem levelBonus;
    public UICurrencyItem moveBonus;
    public UICurrencyItem timerBonus;

    public void SetData(string text = "", float levelBonusCount = 0, float moveBonusCount = 0, float timerBonusCount = 0)
    {
        this.text = text;
        this.levelBonusCount = levelBonusCount;
        this.moveBonusCount = moveBonusCount;
        this.timerBonusCount = timerBonusCount;

        titleText.text = text;
        
        // Each bonus element is hidden when its amount is exactly 0, but its type and text are
        // still set.
        levelBonus.gameObject.SetActive(levelBonusCount != 0);

        levelBonus.SetType(SoftCurrencyType.Coins);
        // Float ToString uses the current culture, so 12.5 may show as "12.5" or "12,5".
        levelBonus.SetText(levelBonusCount.ToString());

        moveBonus.gameObject.SetActive(moveBonusCount != 0);

        moveBonus.SetType(SoftCurrencyType.Coins);
        moveBonus.SetText(moveBonusCount.ToString());

        timerBonus.gameObject.SetActive(timerBonusCount != 0);

        timerBonus.SetType(SoftCurrencyType.Coins);
        timerBonus.SetText(timerBonusCount.ToString());
    }
}
