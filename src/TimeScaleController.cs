/*
 * Links an optional UI slider to Unity's global Time.timeScale, so that moving the slider changes
 * game speed. SetDefaultTimeScale puts both back to 1.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TimeScaleController : MonoBehaviour
{
  public Slider timeScaleSlider;

  /// <summary>
  /// The listener is an anonymous lambda and cannot be removed on its own, so OnDisable clears the
  /// slider's runtime listeners instead.
  /// </summary>
  protected virtual void OnEnable()
  {
    if(timeScaleSlider)
    {
      timeScaleSlider.onValueChanged.AddListener((x) => { SetTimeScale(x); });
    }
  }

  void OnDisable()
  {
    if(timeScaleSlider)
    {
      // This clears every runtime listener on the slider, so enabling the component again does not
      // stack duplicate SetTimeScale calls.
      timeScaleSlider.onValueChanged.RemoveAllListeners();
    }
  }

  public virtual void SetTimeScale(float value)
  {
    Time.timeScale = value;
  }

  public void SetDefaultTimeScale()
  {
    SetTimeScale(1);
    if(timeScaleSlider)
    {
      timeScaleSlider.value = 1;
    }
  }
}
