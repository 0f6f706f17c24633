/*
 * Radial progress shown through an Image fillAmount, with an optional "need/max" caption. SetData
 * maps the integer range 0..maxValue linearly onto minBarValue..maxBarValue. It then either tweens
 * the fill from the old mapped value to the new one or, with no animation, completes any running
 * tween and sets the fill directly.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class UIProgressBarCircle : UIProgress
{
    [SerializeField]
    protected Image _barImage;

    [SerializeField]
    protected float minBarValue;

    [SerializeField]
    protected float maxBarValue;

    [SerializeField]
    protected TMP_Text infoText;

    [SerializeField]
    protected string infoFormat = "{0}/{1}";

    [SerializeField]
    protected float animDuration = 0.6f;

    [SerializeField]
    protected Ease animEase = Ease.Linear;

    [SerializeField]
    protected float animDelayDuration;

    protected float step;

    protected Tweener tweener;


    #region MonoBehaviour

    protected virtual void Awake()
    {
        if (!_barImage)
        {
            _barImage = GetComponent<Image>();
        }
    }

    #endregion

    #region Methods

    public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false)
    {
        if (!_barImage)
        {
            _barImage = GetComponent<Image>();
        }

        // This is the fill per unit of progress: minBarValue 0.1, maxBarValue 0.9 and maxValue 4
        // give 0.2, so needValue 2 maps to 0.1 + 2 * 0.2 = 0.5.
        step = (maxBarValue - minBarValue) / maxValue;

        float checkOldValue = minBarValue + oldValue * step;
        float checkNeedValue = minBarValue + needValue * step;

        // Results are kept within 0..maxBarValue, so a needValue beyond maxValue stops at
        // maxBarValue.
        checkOldValue = Mathf.Clamp(checkOldValue, 0, maxBarValue);
        checkNeedValue = Mathf.Clamp(checkNeedValue, 0, maxBarValue);


        if (needAnimation)
        {
            PlayAnimation(checkOldValue, checkNeedValue);
        }
        else
        {
            if (tweener != null && tweener.IsPlaying()) tweener.Complete();

            _barImage.fillAmount = checkNeedValue;
        }

        if (infoText != null)
        {
            // The caption shows the raw integers, e.g. "2/4", not the mapped fill.
            infoText.text = string.Format(infoFormat, needValue, maxValue);
        }
    }

    public virtual void PlayAnimation(float prevValue, float newValue)
    {
        _barImage.fillAmount = prevValue;

        tweener = DOTween.To
            (
            () => _barImage.fillAmount,
            x => _barImage.fillAmount = x,
            newValue,
            animDuration
            )
            .SetDelay(animDelayDuration)
            .SetEase(animEase);

        tweener.Play();
    }
    #endregion
}
