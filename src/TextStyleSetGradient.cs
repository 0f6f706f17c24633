/*
 * Style asset that assigns a serialized TextMeshPro color gradient preset to an element.
 */
using TMPro;
using UnityEngine;

public class TextStyleSetGradient : TextStyleBase
{
    [SerializeField]
    private TMP_ColorGradient _GradientStyle = default;
    public override void ApplyStyle(TMP_Text textElement)
    {
        textElement.colorGradientPreset = _GradientStyle;
    }
}
