/*
 * Slider progress bar that shows needValue out of maxValue, either set at once or tweened with
 * DOTween from oldValue.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

using UnityEngine;
using UnityEngine.UI;

public class UIProgressBar : UIProgress
{
    [SerializeField]
    protected Slider _slider;

    [SerializeField]
    protected float animDuration = 0.6f;

    [SerializeField]
    protected Ease animEase = Ease.Linear;

    [SerializeField]
    protected float animDelayDuration;

    protected Tweener tweener;


    #region MonoBehaviour

    protected virtual void Awake()
    {
        if (!_slider)
        {
            _slider = GetComponent<Slider>();
        }
    }

    #endregion

    #region Methods

    public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation = true, bool isFull = false)
    {
        // Repeats the Awake lookup so a missing slider is still found if SetData runs first.
        if (!_slider)
        {
            _slider = GetComponent<Slider>();
        }

        _slider.maxValue = maxValue;

        int checkOldValue = oldValue;
        int checkNeedValue = needValue;
        // Both values are clamped to 0..maxValue; with max 10, needValue 15 shows 10 and -2 shows
        // 0.
        checkOldValue = Mathf.Clamp(checkOldValue, 0, maxValue);
        checkNeedValue = Mathf.Clamp(checkNeedValue, 0, maxValue);

        if (needAnimation)
        {
            PlayAnimation(checkOldValue, checkNeedValue);
        }
        else
        {
            // A running tween is completed first so it can't keep moving the slider after the
            // direct value is set.
            if (tweener != null && tweener.IsPlaying()) tweener.Complete();

            _slider.value = checkNeedValue;
        }
    }

    public virtual void PlayAnimation(int prevValue, int newValue)
    {
        // The slider jumps to prevValue so the tween always starts there, not from whatever it
        // showed before.
        _slider.value = prevValue;

        tweener = _slider
            .DOValue(newValue, animDuration)
            .SetDelay(animDelayDuration)
            .SetEase(animEase);
        tweener.Play();
    }

    #endregion
}
