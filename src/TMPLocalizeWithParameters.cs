/*
 * Uses the localized string as a format pattern filled from parameters, so "{0} coins" with "5"
 * shows "5 coins".
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class TMPLocalizeWithParameters : TMPLocalize
{
    public string[] parameters;

    protected override void UpdateLocalizedText()
    {
        var text = GetComponent<TMP_Text>();
        text.text = string.Format(Language.Get(textKey, string.IsNullOrEmpty(sheetTitle) ? "Common" : sheetTitle), parameters);
    }
}
