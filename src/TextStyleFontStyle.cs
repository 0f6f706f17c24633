/*
 * Style asset, creatable from the asset menu, that sets a TextMeshPro element's font style flags
 * such as bold or italic.
 */
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Text Styles/Font Style")]
public class TextStyleFontStyle : TextStyleBase
{
    public FontStyles style;

    public override void ApplyStyle(TMP_Text textElement)
    {
        textElement.fontStyle = style;
    }
}
