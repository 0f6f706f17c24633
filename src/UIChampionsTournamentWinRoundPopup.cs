/*
 * Round-win reward popup that picks a localized round label from a table indexed by round number.
 * The label is cleared when the entry lacks a key or sheet.
 */
using TMPro;
using UnityEngine;

public class UIChampionsTournamentWinRoundPopup : UIRewardPopupNew
{
    [SerializeField]
    private TMP_Text _roundText;

    [SerializeField]
    public KeySheetPair[] _roundsText;

    public void SetWinRoundText(int round)
    {
        // Rounds are 1-based: round 1 reads entry 0, so round must be between 1 and the table
        // length.
        var key = _roundsText[round - 1].key;
        var sheet = _roundsText[round - 1].sheet;
        if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(sheet))
        {
            _roundText.text = Language.Get(key, sheet);
        } 
        else
        {
            _roundText.text = string.Empty;
        }
    }
}
