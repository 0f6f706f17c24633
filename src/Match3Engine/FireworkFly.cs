/*
 * Pooled firework that flies along a curved path to a target and hands itself to a callback when
 * it arrives. FlyTo turns on the trail and builds four Bezier control points, lifted 3 units above
 * the start and 2 above the target. It samples them into _waypointCount points and tweens along
 * them with linear easing over flyDuration. Pool hooks clear the trail and toggle the body and
 * game object. Destroy acts only while OnDestroy has not yet run. A memento saves and restores the
 * transform's position, rotation and scale.
 */
using DG.Tweening;
using Match3Engine.Core.ObjectPool;
using UnityEngine;
using Match3Engine.Memento;
using UnityEngine.Events;

namespace Match3Engine
{
    public class FireworkFly : MonoBehaviour, IPoolObject, IOriginator
    {
        [SerializeField] private Animation _animation;
        [SerializeField] private ArtRootGroup _artRoot;
        [SerializeField] private SpriteRenderer _bodyRenderer;
        [SerializeField] private TrailRenderer _trailRenderer;

        [SerializeField, Range(1, 50)] private int _waypointCount = 1;
        /// <summary>
        /// Set by OnDestroy so that Destroy does not act on an object Unity has already destroyed.
        /// </summary>
        private bool _destroyed = false;
        public float flyDuration = 1f;
        
        public Animation Animation => _animation;
        public Core.ArtRootComponent ArtRoot => _artRoot;

        private void Awake()
        {
            _destroyed = false;
            // The trail stays off until a flight starts, so placing the object draws no streak.
            _trailRenderer.enabled = false;
        }

        private void OnDestroy()
        {
            _destroyed = true;
        }

        public void FlyTo(Vector3 target, UnityAction<FireworkFly> callback)
        {
            _trailRenderer.enabled = true;
            var start_Pos = transform.position;
            // Start (0,0) to target (4,0) gives control points (0,0), (0,3), (4,2) and (4,0): the
            // path rises, arcs over and drops onto the target.
            var w1 = start_Pos + Vector3.up * 3f;
            var w2 = target + Vector3.up * 2f;
            var end = target;

            Vector3[] wayPoints = new Vector3[_waypointCount];

            SimpleBezierPath.GetPath(start_Pos, w1, w2, end, ref wayPoints);


            Sequence sequence = DOTween.Sequence();
            // Path resolution is 5. SetLookAt uses forward as the axis and right as the facing
            // direction, turning the body toward a point 0.1 of the path ahead.
            var tween = transform.DOPath(wayPoints, flyDuration, PathType.CatmullRom, PathMode.TopDown2D, 5)
                .SetLookAt(0.1f, Vector3.forward, Vector3.right)
                .SetEase(Ease.Linear);
            sequence.Append(tween);
            if (callback != null)
            {
                sequence.OnComplete(() => callback(this));
            }
        }

        public void ShowBody()
        {
            // The trail is cleared first so no streak joins the old position to the new one.
            _trailRenderer.Clear();
            _bodyRenderer.enabled = true;
        }

        public void HideBody()
        {
            _bodyRenderer.enabled = false;
        }

        #region Pool

        public void OnPoolEnter()
        {
            // The trail is cleared and disabled before deactivation, so a reused firework starts
            // without old segments.
            _trailRenderer.Clear();
            _trailRenderer.enabled = false;
            _bodyRenderer.enabled = false;
            gameObject.SetActive(false);
        }

        public void OnPoolExit()
        {
            _trailRenderer.Clear();
            _bodyRenderer.enabled = true;
            gameObject.SetActive(true);
        }

        public void Destroy()
        {
            if (_destroyed == false)
            {
                Destroy(gameObject);
            }
        }

        #endregion

        #region Memento

        public IMemento GetState() => new Memento(this);

        public void SetState(IMemento state) => state.Restore(this);

        public class Memento : IMemento
        {
            public Vector3 position;
            public Quaternion rotation;
            public Vector3 scale;

            public Memento()
            {
            }

            public Memento(FireworkFly originator)
            {
                // Position and rotation are stored in world space and scale in local space, and
                // Restore writes them back the same way.
                position = originator.transform.position;
                rotation = originator.transform.rotation;
                scale = originator.transform.localScale;
            }

            public void Restore(IOriginator originator)
            {
                // Restore works only on a FireworkFly; any other originator makes the cast throw
                // InvalidCastException.
                var script = (FireworkFly) originator;

                script.transform.position = position;
                script.transform.rotation = rotation;
                script.transform.localScale = scale;
            }
        }

        #endregion
    }
}
