/*
 * Fills the sibling TMP_Text with Language.Get for textKey at Start and again on each language
 * switch, using the "Common" sheet when sheetTitle is empty.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class TMPLocalize : MonoBehaviour, ILocalize
{
    public string sheetTitle;
    public string textKey;

    public void OnLanguageSwitch()
    {
        UpdateLocalizedText();
    }

    void Start()
    {
        UpdateLocalizedText();
    }

    protected virtual void UpdateLocalizedText()
    {
        var text = GetComponent<TMP_Text>();
        text.text = Language.Get(textKey, string.IsNullOrEmpty(sheetTitle) ? "Common" : sheetTitle);
    }

    /// <summary>
    /// Does not refresh the text; the new key shows at the next Start or language switch.
    /// </summary>
    public void SetTextKey(string key, string sheet = "Common")
    {
        textKey = key;
        sheetTitle = sheet;
    }
}
