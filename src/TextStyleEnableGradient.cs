/*
 * Style asset that turns a TextMeshPro element's vertex color gradient on or off, per a serialized
 * flag.
 */
using TMPro;
using UnityEngine;

public class TextStyleEnableGradient : TextStyleBase
{
    [SerializeField]
    private bool _value = default;
    public override void ApplyStyle(TMP_Text textElement)
    {
        textElement.enableVertexGradient = _value;
    }
}
