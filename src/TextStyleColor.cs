/*
 * Style asset that sets a TextMeshPro element's color to a fixed color.
 */
using UnityEngine;
using TMPro;

public class TextStyleColor : TextStyleBase
{
    public Color color;

    public override void ApplyStyle(TMP_Text textElement)
    {
        textElement.color = color;
    }
}
