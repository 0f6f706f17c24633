/*
 * Extends the time-scale controller with a set of preset options, each tied to an Image. Whenever
 * the time scale is set, and again on enable, the option whose value matches the current
 * Time.timeScale is tinted selectedColor and every other option goes back to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeScaleControllerWithOptions : TimeScaleController
{
  [System.Serializable]
  public struct Option
  {
    public float value;
    public Image image;
  }

  public Color selectedColor;
  public Option [] options;

  protected override void OnEnable()
  {
    base.OnEnable();
    UpdateColors();
  }

  public override void SetTimeScale(float value)
  {
    base.SetTimeScale(value);
    UpdateColors();
  }

  public void UpdateColors()
  {
    float time = Time.timeScale;
    foreach(Option option in options)
    {
      // This is an exact float comparison: a value of 2 matches a time scale of 2, but a slider
      // value such as 1.5 lights nothing unless an option holds 1.5.
      if(option.value == time)
      {
        option.image.color = selectedColor;
      }
      else
      {
        option.image.color = Color.white;
      }
    }
  }
}
