/*
 * Applies a list of nested styles chosen by the current language, falling back to the default list
 * when the language has no entry.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TextStyleLocalized : TextStyleBase
{
    [Expanded]
    public TextStyleBase[] defaultTextStyles;
    public List<LanguageTextStyles> languageTextStyles;

    /// <summary>
    /// Built from languageTextStyles on first use and not serialized, so later list edits are not
    /// seen; a duplicate language code makes Add throw.
    /// </summary>
    [System.NonSerialized] private Dictionary<LanguageCode, LanguageTextStyles> _stylesByLanguage;

    public override void ApplyStyle(TMP_Text textElement)
    {
        TextStyleBase[] textStyles = GetTextStylesByLanguageCode(Language.CurrentLanguage());

        for (int i = 0; i < textStyles.Length; i++)
        {
            // Empty slots in the style array are skipped.
            if (textStyles[i] == null) { continue; }

            textStyles[i].ApplyStyle(textElement);
        }
    }

    private TextStyleBase[] GetTextStylesByLanguageCode(LanguageCode languageCode)
    {
        if (_stylesByLanguage == null)
        {
            _stylesByLanguage = new Dictionary<LanguageCode, LanguageTextStyles>();

            for (int i = 0; i < languageTextStyles.Count; i++)
            {
                LanguageTextStyles languageStyles = languageTextStyles[i];
                _stylesByLanguage.Add(languageStyles.languageCode, languageStyles);
            }
        }

        if (!_stylesByLanguage.ContainsKey(languageCode))
        {
            return defaultTextStyles;
        }

        return _stylesByLanguage[languageCode].textStyles;
    }

    /// <summary>
    /// Pairs a language with the styles applied for it, in array order.
    /// </summary>
    [System.Serializable]
    public struct LanguageTextStyles
    {
        public LanguageCode languageCode;
        [Expanded]
        public TextStyleBase[] textStyles;
    }
}
