/*
 * Sets a TextMeshPro element's font according to the current language, using the default font when
 * the language has no entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class TextStyleLocalizedFontAsset : TextStyleBase
{
    public TMP_FontAsset defaultFontAsset;
    public List<LanguageFontAsset> languageFontAssets;

    [System.NonSerialized] private Dictionary<LanguageCode, LanguageFontAsset> _dict;

    public override void ApplyStyle(TMP_Text textElement)
    {
        textElement.font = GetFontAssetByLanguageCode(Language.CurrentLanguage());
    }

    private TMP_FontAsset GetFontAssetByLanguageCode(LanguageCode languageCode)
    {
        if (_dict == null)
        {
            // Built once and not serialized, so later list edits are not seen; ToDictionary throws
            // if two entries share a language code.
            _dict = languageFontAssets.ToDictionary(x => x.languageCode);
        }

        if (!_dict.ContainsKey(languageCode))
        {
            return defaultFontAsset;
        }

        return _dict[languageCode].fontAsset;
    }

    [System.Serializable]
    public struct LanguageFontAsset
    {
        public LanguageCode languageCode;
        public TMP_FontAsset fontAsset;
    }
}
