/*
 * Base for style assets that each set properties on a TextMeshPro text element.
 */
using UnityEngine;
using TMPro;

public abstract class TextStyleBase : ScriptableObject
{
    public abstract void ApplyStyle(TMP_Text textElement);
}
