/*
 * Style asset that sets a TextMeshPro element's font size to a fixed whole number.
 */
using UnityEngine;
using TMPro;

public class TextStyleFontSize : TextStyleBase
{
    public int fontSize;

    public override void ApplyStyle(TMP_Text textElement)
    {
        textElement.fontSize = fontSize;
    }
}
