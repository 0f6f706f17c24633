using DG.Tweening;
using UnityEngine;

public class UITweenMoveAnimationWithDisable : UITweenMoveAnimation
{
    /// <summary>
    /// This Awake replaces the base one, so from/to positions keep their serialized values.
    /// </summary>
    void Awake()
    {
        gameObject.SetActive(isElementShown);
    }

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        base.HideElement(mode);
        // Immediate mode makes no tween, so the element is deactivated at once.
        if (mode == UIAnimationMode.Immediate)
        {
            gameObject.SetActive(false);
            return;
        }
        // This replaces the base OnComplete callback, so it fires onHideComplete itself. A hide
        // that a later move has overtaken leaves the element as that move left it.
        Tween hideTween = GetLastTween();
        hideTween.OnComplete(() =>
        {
            if (onHideComplete != null)
            {
                onHideComplete.Invoke();
            }
            if (GetLastTween() == hideTween)
            {
                gameObject.SetActive(false);
            }
        });
    }

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        gameObject.SetActive(true);
        // Always tweens in Default mode, whatever mode is passed.
        base.ShowElement(UIAnimationMode.Default);
    }
}
