/*
 * Moves TargetElement's anchoredPosition with DOTween between fromPosition, the shown spot, and
 * toPosition, the hidden spot. Default mode tweens from wherever the element is now, Force first
 * jumps to the opposite end, and Immediate sets the end position with no tween. Start events fire
 * before the move, and complete events fire when the tween ends, or at once in Immediate mode. The
 * latest tween is kept for IsAnimationPlaying and for subclasses that need to attach to it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class UITweenMoveAnimation : UIElementBaseAnimation
{
    public float duration;
    public Vector2 fromPosition;
    public Vector2 toPosition;
    public bool useSnapping;
    public bool isElementShown = true;

    public UnityEvent onShowStart;
    public UnityEvent onShowComplete;
    public UnityEvent onHideStart;
    public UnityEvent onHideComplete;

    Tween _lastTween;

    /// <summary>
    /// The current position becomes the end that matches the starting state, shown or hidden. The
    /// other end comes from the Inspector.
    /// </summary>
    void Awake()
    {
        if (isElementShown)
        {
            fromPosition = TargetElement.anchoredPosition;
        }
        else
        {
            toPosition = TargetElement.anchoredPosition;
        }
    }

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        if (onHideStart != null)
        {
            onHideStart.Invoke();
        }

        switch (mode)
        {
            case UIAnimationMode.Default:
                // The tween starts from the element's current position, so a hide during a show
                // continues from midway.
                _lastTween = TargetElement.DOAnchorPos(toPosition, duration, useSnapping).OnComplete(() =>
                     {
                         if (onHideComplete != null)
                         {
                             onHideComplete.Invoke();
                         }
                     });
                break;
            case UIAnimationMode.Force:
                // Force starts the tween from the shown spot, even if the element is already
                // hidden.
                TargetElement.anchoredPosition = fromPosition;
                _lastTween = TargetElement.DOAnchorPos(toPosition, duration, useSnapping)
                                          .OnComplete(() =>
                                           {
                                               if (onHideComplete != null)
                                               {
                                                   onHideComplete.Invoke();
                                               }
                                           });
                break;
            case UIAnimationMode.Immediate:
                // No tween is made, so _lastTween still refers to the previous move.
                TargetElement.anchoredPosition = toPosition;
                if (onHideComplete != null)
                {
                    onHideComplete.Invoke();
                }
                break;
        }

        // The flag changes when the call is made, not when the move ends, so Toggle during a move
        // sends the element back.
        isElementShown = false;
    }

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        if (onShowStart != null)
        {
            onShowStart.Invoke();
        }

        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = TargetElement.DOAnchorPos(fromPosition, duration, useSnapping).OnComplete(() =>
                     {
                         if (onShowComplete != null)
                         {
                             onShowComplete.Invoke();
                         }
                     });
                break;
            case UIAnimationMode.Force:
                TargetElement.anchoredPosition = toPosition;
                _lastTween = TargetElement.DOAnchorPos(fromPosition, duration, useSnapping)
                                          .OnComplete(() =>
                                           {
                                               if (onShowComplete != null)
                                               {
                                                   onShowComplete.Invoke();
                                               }
                                           });
                break;
            case UIAnimationMode.Immediate:
                TargetElement.anchoredPosition = fromPosition;
                if (onShowComplete != null)
                {
                    onShowComplete.Invoke();
                }
                break;
        }

        isElementShown = true;
    }

    /// <summary>
    /// Tweens from the current position like Default mode, but over closeDuration (default 1 s) in
    /// place of the duration field.
    /// </summary>
    public void ForceHideElement(float closeDuration = 1)
    {
        if (onHideStart != null)
        {
            onHideStart.Invoke();
        }

        _lastTween = TargetElement.DOAnchorPos(toPosition, closeDuration, useSnapping).OnComplete(() =>
             {
                 if (onHideComplete != null)
                 {
                     onHideComplete.Invoke();
                 }
             });

        isElementShown = false;
    }

    /// <summary>
    /// Same as ForceHideElement, moving toward fromPosition over openDuration.
    /// </summary>
    public void ForceShowElement(float openDuration = 1)
    {
        if (onShowStart != null)
        {
            onShowStart.Invoke();
        }

        _lastTween = TargetElement.DOAnchorPos(fromPosition, openDuration, useSnapping).OnComplete(() =>
             {
                 if (onShowComplete != null)
                 {
                     onShowComplete.Invoke();
                 }
             });

        isElementShown = true;
    }

    public void Toggle()
    {
        if (isElementShown)
        {
            HideElement(UIAnimationMode.Default);
        }
        else
        {
            ShowElement(UIAnimationMode.Default);
        }
    }

    /// <summary>
    /// False before any tween has been made. A move in Immediate mode does not replace the tween
    /// checked here.
    /// </summary>
    public override bool IsAnimationPlaying()
    {
        return _lastTween != null && _lastTween.IsPlaying();
    }

    /// <summary>
    /// Lets subclasses reach the latest tween, for example to attach their own completion callback.
    /// </summary>
    public Tween GetLastTween()
    {
        return _lastTween;
    }
}
