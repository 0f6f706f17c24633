/*
 * Builds a DOTween sequence that moves and scales _transform to a target using a
 * FlyAnimationSettings asset. It runs an optional punch offset with a scale change, then a flight
 * with separately eased X and Y motion plus scaling, then a shrink while the art root fades to
 * transparent. Returns the total duration.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3Engine
{
    public class ArtRootFlyAnimation : FlyAnimation
    {
        [SerializeField] private Core.ArtRootComponent artRoot;
        [SerializeField] private Transform _transform;
        [SerializeField] private FlyAnimationSettings settings;

        public override float FlyTo(Vector3 pos, Vector3 scale, float timeScale = 1f)
        {
            var punchDirection = Utils.Rotate2DVec(settings.punchDirection, Random.Range(-20, 20));
            
            var punchTween = _transform.DOMove(_transform.position + @punchDirection, settings.punchDuration).SetEase(Ease.OutCirc);
            
            var punchScaleTween = _transform.DOScale(settings.punchScale, settings.punchDuration).SetEase(Ease.OutCirc);

            // Distance is taken from the position at call time, before the punch moves it, then
            // divided by flySpeed and scaled by a random 0.8 to 1.
            float flyDuration = (Vector3.Distance(_transform.position, pos) / settings.flySpeed) * Random.Range(0.8f, 1f);
            
            // X and Y are tweened on their own curves so the path can bend; e.g. a Y curve that
            // rises fast with a linear X curve climbs first and drifts sideways later.
            var xTween =_transform.DOMoveX(pos.x, flyDuration).SetEase(settings.flyXCurve);
            var yTween =_transform.DOMoveY(pos.y, flyDuration).SetEase(settings.flyYCurve);
            var mainScaleTween =_transform.DOScale(settings.finishFlyScale, flyDuration).SetEase(settings.flyScaleCurve);
            
            // The fade starts when the hide step starts and runs for hideDuration with no delay,
            // so fade and shrink end together.
            var hideTween = _transform.DOScale(settings.finishHideScale, settings.hideDuration)
                .OnStart(() => { artRoot.Fade(new Color(1, 1, 1, 0),settings.hideDuration, 0f); }).SetEase(Ease.Linear);
            
            var sequence = DOTween.Sequence();
            
            // A zero punchDirection skips the punch stage, so the flight begins at once from the
            // current position.
            if (settings.punchDirection != Vector3.zero)
            {
                sequence.Append(punchTween);
                sequence.Join(punchScaleTween);

            }
            sequence.Append(xTween);
            sequence.Join(yTween);
            sequence.Join(mainScaleTween);
            sequence.Append(hideTween);
            
            return sequence.Duration();
        }
    }
}
