/*
 * Click feedback that squashes animRoot vertically and springs it back with a two-step DOTween
 * sequence. A new click is ignored until the previous squash and release, each animDuration long,
 * have finished.
 */
using UnityEngine;
using DG.Tweening;

public class DefaultBuildingTweenAnimation : BuildingAnimation
{
    public float animDuration = 0.15f;
    /// <summary>
    /// Vertical scale factor at the bottom of the squash; with y = 1 the root goes to 0.94 and back
    /// to 1.
    /// </summary>
    public float minScale = 0.94f;
    public Transform animRoot;

    /// <summary>
    /// Time at which the current animation ends; clicks before then are ignored.
    /// </summary>
    float _endAnimTime;
    Transform _transform;
    
    public void Start()
    {
        DOTween.Init();
        _transform = transform;
    }    
    
    public override void AnimateClick()
    {
        if (_endAnimTime < Time.time)
        {
            // Total length is two steps, e.g. 2 × 0.15 = 0.3 seconds.
            _endAnimTime = Time.time + 2 * animDuration;
            // Target scales come from this component's own transform, while the tween moves
            // animRoot.
            var startScale = _transform.localScale.y;
            var heightScaleY = startScale * minScale;
            var sequence = DOTween.Sequence();
            sequence.Append(animRoot.DOScale(new Vector3(_transform.localScale.x, heightScaleY, _transform.localScale.z), animDuration));
            sequence.Append(animRoot.DOScale(new Vector3(_transform.localScale.x, startScale, _transform.localScale.z),
                animDuration));
        }
    }
}
