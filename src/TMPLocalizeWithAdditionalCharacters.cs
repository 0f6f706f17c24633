/*
 * Shows the localized string followed by additionalCharacters, so "Score" with ":" displays
 * "Score:".
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class TMPLocalizeWithAdditionalCharacters : TMPLocalize
{
    public string additionalCharacters;

    protected override void UpdateLocalizedText()
    {
        var text = GetComponent<TMP_Text>();
        text.text = Language.Get(textKey, string.IsNullOrEmpty(sheetTitle) ? "Common" : sheetTitle) + additionalCharacters;
    }
}
