/*
 * Slides a UI element in horizontally by tweening one side of its anchors: Init places the moving
 * edge at startAnchorX, and showing tweens anchorMax.x to 1 for the Left side or anchorMin.x to 0
 * otherwise. Hiding moves no anchors; it only fires the hide events and clears isElementShown, so
 * a later show tweens from wherever the edge already is. _lastTween holds the latest show tween,
 * which IsAnimationPlaying and GetLastTween report.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UITweenRectAnimation : UIElementBaseAnimation
{
    public bool isElementShown = true;
    public float startAnchorX;
    public float duration;
    public DialogueNamePosition showSide;
    public bool useSnapping;
    public UnityEvent onShowStart;
    public UnityEvent onShowComplete;
    public UnityEvent onHideStart;
    public UnityEvent onHideComplete;
    /// <summary>
    /// When true, Awake runs Init with the inspector's showSide; otherwise a caller must call Init
    /// to set the start position.
    /// </summary>
    public bool SetOnAwake;

    private Tween _lastTween;
    
    private void Awake()
    {
        if (SetOnAwake)
        {
            Init(showSide);
        }
    }

    public void Init(DialogueNamePosition _showSide)
    {
        showSide = _showSide;
        // Left side: the right anchor edge starts at startAnchorX, e.g. 0.2, and later grows to 1;
        // any other side moves the left anchor edge from startAnchorX down to 0.
        if (showSide == DialogueNamePosition.Left)
        {
            SetAnchorMaxX(startAnchorX);
        }
        else
        {
            SetAnchorMinX(startAnchorX);
        }
    }

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        if (onHideStart != null)
        {
            onHideStart.Invoke();
        }

        // Every mode fires onHideComplete at once, so a hide takes no time.
        switch (mode)
        {
            case UIAnimationMode.Default:
                if (onHideComplete != null)
                {
                    onHideComplete.Invoke();
                }
                break;
            case UIAnimationMode.Force:
                if (onHideComplete != null)
                {
                    onHideComplete.Invoke();
                }
                break;
            case UIAnimationMode.Immediate:
                if (onHideComplete != null)
                {
                    onHideComplete.Invoke();
                }
                break;                
        }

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
                
                if (showSide == DialogueNamePosition.Left)
                {
                    // The tween reads the current anchor when it starts: with startAnchorX 0.2 and
                    // duration 0.5, anchorMax.x goes from 0.2 to 1 in half a second before
                    // onShowComplete fires.
                    _lastTween = DOTween.To(GetAnchorMaxX, SetAnchorMaxX, 1f, duration).OnComplete(() =>
                    {
                        if (onShowComplete != null)
                        {
                            onShowComplete.Invoke();
                        }
                    });
                }
                else
                {
                    _lastTween = DOTween.To(GetAnchorMinX, SetAnchorMinX, 0f, duration).OnComplete(() =>
                    {
                        if (onShowComplete != null)
                        {
                            onShowComplete.Invoke();
                        }
                    });
                }
                
                break;
            
            case UIAnimationMode.Force:

                if (showSide == DialogueNamePosition.Left)
                {
                    // The anchor jumps to its end value first, so the tween that follows does not
                    // move it and only delays onShowComplete by duration.
                    SetAnchorMaxX(1f);
                    
                    _lastTween = DOTween.To(GetAnchorMaxX, SetAnchorMaxX, 1f, duration).OnComplete(() =>
                    {
                        if (onShowComplete != null)
                        {
                            onShowComplete.Invoke();
                        }
                    });
                }
                else
                {
                    SetAnchorMinX(0f);
                    
                    _lastTween = DOTween.To(GetAnchorMinX, SetAnchorMinX, 0f, duration).OnComplete(() =>
                    {
                        if (onShowComplete != null)
                        {
                            onShowComplete.Invoke();
                        }
                    });
                }
                
                break;
            
            case UIAnimationMode.Immediate:

                // Sets the end value with no tween, so _lastTween keeps its previous value and
                // onShowComplete fires at once.
                if (showSide == DialogueNamePosition.Left)
                {
                    SetAnchorMaxX(1f);
                }
                else
                {
                    SetAnchorMinX(0f);
                }

                if (onShowComplete != null)
                {
                    onShowComplete.Invoke();
                }
                
                break;
        }

        isElementShown = true;
    }

    /// <summary>
    /// Same effect as HideElement: events fire and the flag clears with no anchor change.
    /// </summary>
    public void ForceHideElement(float closeDuration = 1f)
    {
        if (onHideStart != null)
        {
            onHideStart.Invoke();
        }
        
        if (onHideComplete != null)
        {
            onHideComplete.Invoke();
        }

        isElementShown = false;
    }

    /// <summary>
    /// Runs the same tween as a Default show, timed by duration.
    /// </summary>
    public void ForceShowElement(float openDuration = 1f)
    {
        if (onShowStart != null)
        {
            onShowStart.Invoke();
        }
        
        if (showSide == DialogueNamePosition.Left)
        {
            _lastTween = DOTween.To(GetAnchorMaxX, SetAnchorMaxX, 1f, duration).OnComplete(() =>
            {
                if (onShowComplete != null)
                {
                    onShowComplete.Invoke();
                }
            });
        }
        else
        {
            _lastTween = DOTween.To(GetAnchorMinX, SetAnchorMinX, 0f, duration).OnComplete(() =>
            {
                if (onShowComplete != null)
                {
                    onShowComplete.Invoke();
                }
            });
        }

        isElementShown = true;
    }
    
    /// <summary>
    /// Chooses by the isElementShown flag, not by the anchor position, and uses Default mode both
    /// ways.
    /// </summary>
    public void Toggle()
    {
        if (isElementShown)
        {
            HideElement();
        }
        else
        {
            ShowElement();
        }
    }
    
    /// <summary>
    /// Reflects only the last show tween; hides start none, so a show tween still running during a
    /// hide still counts.
    /// </summary>
    public override bool IsAnimationPlaying()
    {
        return _lastTween != null && _lastTween.IsPlaying();
    }
    
    public Tween GetLastTween()
    {
        return _lastTween;
    }
    
    /// <summary>
    /// Each setter writes only x and keeps the anchor's y; the tweens call these on every update.
    /// </summary>
    public void SetAnchorMinX(float value)
    {
        TargetElement.anchorMin = new Vector2(value, TargetElement.anchorMin.y);
    }
    
    public void SetAnchorMaxX(float value)
    {
        TargetElement.anchorMax = new Vector2(value, TargetElement.anchorMax.y);
    }
    
    public float GetAnchorMinX()
    {
        return TargetElement.anchorMin.x;
    }
    
    public float GetAnchorMaxX()
    {
        return TargetElement.anchorMax.x;
    }
}
