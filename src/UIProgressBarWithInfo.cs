/*
 * Slider bar with a "need/max" caption, e.g. "3/10", plus an optional full-state mark toggled from
 * the slider's value-changed event.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class UIProgressBarWithInfo : UIProgressBar
{
    [SerializeField]
    protected TMP_Text infoText;

    [SerializeField]
    protected bool useFullState;

    [SerializeField]
    protected GameObject fullStateMark;

    [SerializeField]
    protected string infoFormat = "{0}/{1}";

    [SerializeField]
    protected bool showFullProgressInfo = true;

    #region Properties

    public TMP_Text InfoText => infoText;

    #endregion

    #region MonoBehaviour

    protected override void Awake()
    {
        base.Awake();

        // The listener is added only in Awake, so useFullState must already be set by then.
        if (useFullState)
        {
            _slider.onValueChanged.AddListener(OnSliderValueChanged);
        }
    }

    #endregion

    #region Methods

    public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation = true, bool isFull = false)
    {
        base.SetData(maxValue, needValue, oldValue, needAnimation, isFull);

        infoText.text = string.Format(infoFormat, needValue, maxValue);
    }

    /// <summary>
    /// Runs on every slider change, including each tween step. The mark shows only while the value
    /// equals the slider max, and with showFullProgressInfo off the caption hides at that point.
    /// </summary>
    protected virtual void OnSliderValueChanged(float value)
    {
        if (!showFullProgressInfo)
        {
            infoText.gameObject.SetActive(value != _slider.maxValue);
        }

        fullStateMark.SetActive(value == _slider.maxValue);
    }

    #endregion
}
