/*
 * Flies this UI element to the anchor named by endPointId using the SendGifts set from
 * productsFlyHelper, fading its CanvasGroup, and destroys it shortly after it lands. If a currency
 * effect is configured for softCurrencyType, a copy flies the same path and is stopped and
 * destroyed on arrival. With no anchor the element is simply destroyed and onComplete is not
 * called.
 */
using System;
using UnityEngine;
using CustomTween;
using DG.Tweening;

public class UIFlightElement : MonoBehaviour
{
    public const string SEND_GIFTS = "SendGifts";
    public DOTweenHelper productsFlyHelper;
    public string endPointId;
    public CanvasGroup canvasGroup;
    public SoftCurrencyType softCurrencyType;

    public void Send(Action onComplete = null)
    {
        // Reparents to the main UI root while keeping the world position, so the flight starts
        // where the element was shown.
        transform.SetParent(UIMainController.Instance.transform, true);
        var configs = ResourceManager.GetCurrencySettings();
        var effect = configs.FindEffect(softCurrencyType);
        var anchor = UIMainController.Instance.anchorController.GetAnchor(endPointId);
        
        if (anchor != null)
        {
            var flyTween = productsFlyHelper.Play(transform, transform.position, anchor.Position.position, SEND_GIFTS, null, canvasGroup);
            // Precondition: productsFlyHelper must contain a SendGifts set, as the returned tween
            // is used without a null check.
            flyTween.OnComplete(() =>
            {
                EventHelper.SafeCall(onComplete);
                // onComplete runs before the destroy, which is delayed by 0.1 s.
                Destroy(gameObject, 0.1f);
            });

            if (effect)
            {
                var newEffect = Instantiate(effect);
                newEffect.transform.position = transform.position;
                var effectTween = productsFlyHelper.Play(newEffect.transform, transform.position, anchor.Position.position, SEND_GIFTS);
                effectTween.OnComplete(() =>
                {
                    var effectObject = newEffect.GetComponent<Effect>();
                    if (effectObject)
                    {
                        effectObject.Call<EffectPart>(x => x.Stop(0.2f));
                    }
                    // The destroy waits 0.3 s, longer than the 0.2 s stop passed to the effect
                    // parts.
                    Destroy(newEffect, 0.3f);
                });
            }
        }
        else
        {
            Destroy(gameObject, 0.1f);
        }
    }
}
