/*
 * Slider bar that finishes with a separate end piece. The slider runs from minValue to maxValue -
 * 1, and reaching maxValue shows endPart, fires onComplete on animated runs and latches the bar as
 * full. Init must run first to set the range and the start value. After that, SetData moves on
 * from the slider's current position and ignores its maxValue and oldValue arguments.
 * PlayAnimation clears IsChecked when it starts a forward tween and sets it when no tween is
 * needed or the end is reached.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

using TMPro;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIProgressBarWithEndPart : UIProgress
{
    [SerializeField]
    protected Slider _slider;

    [SerializeField]
    protected float animDuration = 0.6f;

    [SerializeField]
    protected Ease animEase = Ease.Linear;

    [SerializeField]
    protected float animDelayDuration;

    [SerializeField]
    protected GameObject endPart;

    [SerializeField]
    protected float _width;

    [SerializeField]
    protected TextMeshProUGUI numberText;

    [SerializeField]
    protected UnityEvent onStart;

    [SerializeField]
    protected UnityEvent onComplete;

    protected int _maxValue;

    protected Tweener tweener;

    protected bool _isFull;
    protected bool _isChecked;


    #region Properties

    public bool IsFull { get { return _isFull; } }
    public bool IsChecked { get { return _isChecked; } }
    public float Width { get { return _width; } }

    #endregion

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

    public virtual void Init(int minValue, int maxValue, int oldValue)
    {
        endPart.SetActive(false);

        _maxValue = maxValue;

        _slider.minValue = minValue;
        // The slider stops one short of the max so that the last step is shown by endPart: with
        // maxValue 5 the slider spans minValue..4, and needValue 5 tweens to 4 and then reveals
        // the end piece.
        _slider.maxValue = maxValue - 1;
        numberText.text = maxValue.ToString();

        // Places the bar at oldValue without animation; an oldValue at or above maxValue marks it
        // full at once.
        SetData(0, oldValue, 0, false);
    }

    public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false)
    {
        // Once full, the bar ignores all further updates.
        if (_isFull) { return; }

        if (!_slider)
        {
            _slider = GetComponent<Slider>();
        }
        // The start point is the slider's current value, rounded and kept within the slider range.
        int checkOldValue = Mathf.RoundToInt(_slider.value);
        int checkNeedValue = needValue;

        checkOldValue = Mathf.Clamp(checkOldValue, Mathf.RoundToInt(_slider.minValue), Mathf.RoundToInt(_slider.maxValue));

        if (needAnimation)
        {
            PlayAnimation(checkOldValue, checkNeedValue);
        }
        else
        {
            if (tweener != null && tweener.IsPlaying()) tweener.Complete();

            _slider.value = checkNeedValue;

            if (checkNeedValue >= _maxValue)
            {
                endPart.SetActive(true);
                _isFull = true;
                _isChecked = true;
            }
        }
    }

    public virtual void PlayAnimation(int prevValue, int newValue)
    {
        _slider.value = prevValue;

        // With no forward movement nothing animates; the bar still becomes full when the new
        // value reaches the max.
        if (prevValue >= newValue || newValue <= _slider.minValue)
        {
            if (newValue >= _maxValue)
            {
                endPart.SetActive(true);
                _isFull = true;
            }

            _isChecked = true;
            return;
        }

        _isChecked = false;
        // The target is clamped to the slider range, while reaching full is judged from the
        // unclamped newValue.
        int checkNeedValue = Mathf.Clamp(newValue, Mathf.RoundToInt(_slider.minValue), Mathf.RoundToInt(_slider.maxValue));

        tweener = _slider
            .DOValue(checkNeedValue, animDuration)
            .SetDelay(animDelayDuration)
            .SetEase(animEase);

        onStart.Invoke();

        if (newValue >= _maxValue && newValue != prevValue)
        {
            // The full state, endPart and onComplete only happen once the tween finishes.
            tweener.OnComplete(() =>
            {
                endPart.SetActive(true);
                onComplete.Invoke();
                _isFull = true;
                _isChecked = true;
            });
        }

        tweener.Play();
    }

    #endregion
}
