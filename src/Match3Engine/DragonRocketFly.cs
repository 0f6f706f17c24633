/*
 * Rocket that plays a start clip, then flies the transform along a curved path to a target. FlyTo
 * starts fire and smoke particles and picks a middle control point (forward, up or down) from the
 * signed angle between the rocket's right axis and the target. It samples a Bezier curve through
 * those points into waypoints and tweens along them once the start clip's length has passed. On
 * completion, Hide turns off the sprite, stops the fire and disables smoke emission. Initialize
 * chooses the body sprite by color index from a loaded resource.
 */
using DG.Tweening;
using UnityEngine;
using Match3Engine.Builder.Resource;
using Match3Engine.Extension;

namespace Match3Engine
{
    public sealed class DragonRocketFly : FlyAnimation
    {
        [SerializeField] private float _flySpeed = 10f, _durationTresholdMin = 1f, _durationTresholdMax = 3f;
        [SerializeField] private SpriteRenderer _bodyRenderer;
        [SerializeField] private ParticleSystem _fireParticles, _smokeParticles;
        [SerializeField] private Animation _animationController;

        [SerializeField, Range(3, 10)] private int _waypointCount = 10;

        public Transform forwardPoint;
        public Transform upPoint, downPoint;

        public ParticleSystem Fire => _fireParticles;

        public ParticleSystem Smoke => _smokeParticles;

        public void Initialize(int color)
        {
            DragonRocketResource res =
                ResourceManager.GetResource<DragonRocketResource>("Match3/DragonRocketFlyResource");

            // color indexes the sprite array directly, so it must lie within the array's bounds.
            _bodyRenderer.sprite = res.sprites[color];
        }

        public override float FlyTo(Vector3 targetPosition, Vector3 scale, float timeScale = 1)
        {
            // The returned value serves as the start clip's length and delays both the flight and
            // its sound.
            float duration = _animationController.PlayAnimation("StartDragonRocket", false);
            _fireParticles.Play();
            _smokeParticles.Play();
            Sequence sequence = DOTween.Sequence();
            
            var target = targetPosition - transform.position;
            // Signed angle in degrees from the right axis to the target, positive counterclockwise
            // about +Z. For a rocket facing right, a target straight above gives +90, which
            // selects upPoint.
            var angle = AngleDir(transform.right, target);
            
            float distance = Vector3.Distance(transform.position, targetPosition);
            Vector3[] wayPoints = new Vector3[_waypointCount];
 
            var currentPoint = forwardPoint.position; // вперёд

            if (angle > 60f)
            {
                currentPoint = upPoint.position; // наверх

            }
            else if (angle < -60f)
            {
                currentPoint = downPoint.position; // вниз
            }

            // The control points are the start, forwardPoint, the chosen point and the target.
            // Within ±60 degrees forwardPoint is passed twice, giving a flatter curve.
            SimpleBezierPath.GetPath(transform.position, forwardPoint.position, currentPoint, targetPosition,
                ref wayPoints);
            float flyDuration = distance / _flySpeed;
            float clampedDuration = Mathf.Clamp(flyDuration, _durationTresholdMin, _durationTresholdMax);

            // The path lasts distance over _flySpeed; e.g. 15 units at 10 take 1.5 seconds, eased
            // slowly at first. SetLookAt turns the body toward a point 0.1 of the path ahead.
            var tween = transform.DOPath(wayPoints, flyDuration, PathType.CatmullRom, PathMode.TopDown2D,
                    gizmoColor: Color.red)
                .SetLookAt(0.1f)
                .SetEase(Ease.InQuad);

            sequence.AppendInterval(duration);
            // The fly sound plays when the start delay ends, just as the path tween begins.
            sequence.InsertCallback(duration, () =>
            {
                AudioAssistant.Shot("Dragon_Rocket_Fly_Sound");
            });
            sequence.Append(tween);
            // Smoke emission is switched off rather than stopped, so particles already emitted
            // keep fading out.
            sequence.OnComplete(Hide);
            sequence.Play();

            return sequence.Duration();
        }

        private float AngleDir(Vector3 fwd, Vector3 targetDir) {
            // The cross product's Z component tells which side of fwd the target lies on, and it
            // sets the sign of the unsigned angle.
            var perp = Vector3.Cross(fwd, targetDir);
            var dir = Vector3.Dot(perp, Vector3.forward);

            return Mathf.Sign(dir) * Vector3.Angle(fwd, targetDir);
        }

        private int Sign(Vector3 v1, Vector3 v2)
        {
            return Vector3.Cross(v1, v2).x < 0 ? -1 : 1;
        }

        private void Show()
        {
            _bodyRenderer.enabled = true;
        }

        private void Hide()
        {
            _bodyRenderer.enabled = false;
            _fireParticles.Stop();
            var smoke = _smokeParticles.emission;
            smoke.enabled = false;
        }

        private float GetRotationDirection(float x) => Mathf.Sign(x) != 0f ? Mathf.Sign(x) : Mathf.Sign(x) + 1f;
    }

}
