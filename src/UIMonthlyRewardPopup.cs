/*
 * Reward popup that fills the localized bonuses-left text with Bonusesleft before it opens.
 */
using TMPro;
using UnityEngine;

public class UIMonthlyRewardPopup : UIRewardPopupNew
{
    [Header("UIMonthlyRewardPopup")]
    [SerializeField]
    private TMP_Text _bonusesLeftText;

    /// <summary>
    /// Read in OpenWindow, so it must be set before the window opens, as ShowRewardPart does.
    /// </summary>
    public int Bonusesleft { get; set; }

    public override void OpenWindow()
    {
        _bonusesLeftText.text = string.Format(Language.Get("MonthlyOffer.BonusesLeft", "SpecialOffers"), Bonusesleft);
        base.OpenWindow();
    }
}
