/*
 * Fly object that hands its movement to a DOTweenHelper preset chosen by tweenId. It fades through
 * the inherited canvas group and returns the travel time, so callers can destroy it afterwards.
 */
using UnityEngine;
using CustomTween;
using DG.Tweening;
using TMPro;

public class FlyAnimationWithTextAndTweenerHelperObject : FlyAnimationWithTextObject
{
    [SerializeField]
    protected string tweenId;

    [SerializeField]
    protected DOTweenHelper tweenHelper;

    public DOTweenHelper TweenHelper => tweenHelper;

    public override float FlyTo(Vector3 pos, Vector3 scale, float timeScale = 1)
    {
        // Time is distance over speed, scaled by a random 0.8–1 factor: 200 units at speed 100
        // gives 1.6 to 2 seconds.
        var duration = Vector3.Distance(transform.position, pos) / speed *
            UnityEngine.Random.Range(0.8f, 1f);

        tweenHelper.Play(transform, transform.position, pos, tweenId, 
            targetCanvasGroup: canvasGroup, duration: duration);

        return duration;
    }
}
