using UnityEngine;

/// <summary>
/// Re-applies the style on language switch so per-language settings follow.
/// </summary>
public class LocalizedTextStyleComponent : TextStyleComponent, ILocalize
{
    public void OnLanguageSwitch()
    {
        ApplyStyle();
    }

    protected override string GetStyleFolder()
    {
        return "TextStyles/StylesTemplates";
    }
}
