/*
 * Shows a slider's normalized value as a whole-number percentage; for example, 0.25 is formatted
 * by "P0" as 25 with the current culture's percent sign.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISliderPercent : MonoBehaviour
{
    public TMP_Text textElement;

    public void SetValue(Slider slider)
    {
        textElement.SetText(slider.normalizedValue.ToString("P0"));
    }
}
