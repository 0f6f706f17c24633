/*
 * Flies the transform to a target with two tweens from a DOTween helper, chained in a sequence.
 * The first jumps along a randomly tilted downward offset. The second moves to the target using a
 * named preset chosen by whether the target is level with, below or above the jump point. Returns
 * the sequence's total length.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3Engine
{
    public class ArtGroupComponentDOTweenFlyAnimation : FlyAnimation
    {
        [SerializeField] private Core.ArtRootComponent artRootComponent;
        [SerializeField] private CustomTween.DOTweenHelper flyHelper;
        
        [SerializeField] private float _speed;

        public override float FlyTo(Vector3 pos, Vector3 scale, float timeScale = 1f)
        {
            // Integer Random.Range excludes its maximum, so the unit down vector is turned by a
            // whole number of degrees from -20 to 19.
            var punchDirection = Utils.Rotate2DVec(Vector3.down, Random.Range(-20, 20));
            var start_Pos = transform.position;
            var punch_Pos = start_Pos + punchDirection;
            
            var flyDirectionType = punch_Pos.y == pos.y ? "moveCenter" : (punch_Pos.y > pos.y ? "moveDown" : "moveUp");
            
            var punchFlyTween = flyHelper.Play(transform, start_Pos, punch_Pos, "punch");
            var distance = Vector3.Distance(punch_Pos, pos);
            // Distance over speed, cut by up to a fifth at random; e.g. distance 5 and _speed 10
            // give 0.4 to 0.5 seconds.
            float flyDuration = (distance / _speed) * Random.Range(0.8f, 1f);
            var mainFlyTween = flyHelper.Play(transform, punch_Pos, pos, flyDirectionType, null, null, null,flyDuration);

            var sequence = DOTween.Sequence();
            
            sequence.Append(punchFlyTween);
            sequence.Append(mainFlyTween);

            sequence.Play();
            return sequence.Duration();
        }
    }
}
