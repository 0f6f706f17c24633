/*
 * Serializable description of one flight animation. DOPlay turns the move curve into path points
 * between start and end, then tweens the transform along them with a delay and either a named ease
 * or the custom curve. Update attaches an OnUpdate callback that samples the scale, rotation and
 * alpha curves at the tween's elapsed fraction. Alpha goes to whichever of a Graphic, CanvasGroup
 * and SpriteRenderer are passed in.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CustomTween
{
    [Serializable]
    public struct DOTweenAnimationSet
    {
        public string id;
        public float duration;
        public float delay;
        public PathType pathType;
        public Ease easeType;
        public AnimationCurve customEase;
        public DOTweenCurveSet scale;
        public DOTweenCurveSet rotation;
        public DOTweenMoveCurveSet move;
        public DOTweenCurve alpha;

        private void Update(Tween tween, Transform targetTransform, Graphic targetGraphic, CanvasGroup targetCanvasGroup, SpriteRenderer targetRenderer)
        {
            // Copied to locals because a lambda inside a struct's instance method cannot capture
            // this.
            DOTweenCurveSet scaleSet = this.scale;
            DOTweenCurveSet rotationSet = this.rotation;
            DOTweenCurve alphaSet = this.alpha;

            tween.OnUpdate(() => 
            {
                // The elapsed fraction runs from 0 to 1 and is the curves' input time, so the
                // scale, rotation and alpha curves are read over that range.
                float percent = tween.ElapsedPercentage();
                if (targetTransform)
                {
                    // Scale and rotation are overwritten with absolute values on every update,
                    // replacing whatever else set them.
                    scaleSet.DOPlay(percent, (x) => targetTransform.localScale = x);
                    rotationSet.DOPlay(percent, (x) => targetTransform.localEulerAngles = x);
                }
                if (targetGraphic)
                    alphaSet.DOPlay(percent, (x) => targetGraphic.color = new Color(targetGraphic.color.r, targetGraphic.color.g, targetGraphic.color.b, x));
                if (targetCanvasGroup)
                    alphaSet.DOPlay(percent, (x) => targetCanvasGroup.alpha = x);
                if (targetRenderer)
                    alphaSet.DOPlay(percent, (x) => targetRenderer.color = new Color(targetRenderer.color.r, targetRenderer.color.g, targetRenderer.color.b, x));
            });
        }

        public Tween DOPlay(Transform targetTransform, Vector3 startPoint, Vector3 endPoint, Graphic targetGraphic = null, CanvasGroup targetGroup = null, SpriteRenderer targetRenderer = null, float _duration = -1f)
        {
            Vector3[] points;
            this.move.BuildPathByAnimationCurves(startPoint, endPoint, out points);

            // INTERNAL_Custom selects the customEase curve; any other ease value is used directly.
            if (this.easeType == Ease.INTERNAL_Custom)
            {
                // -1 means the set's own duration is used; any other value, e.g. 0.5, overrides
                // it.
                Tween tween = targetTransform.DOPath(points, _duration != -1f ? _duration : duration, pathType).SetEase(this.customEase).SetDelay(delay);
                Update(tween, targetTransform, targetGraphic, targetGroup, targetRenderer);
                return tween;
            }
            else
            {
                Tween tween = targetTransform.DOPath(points, _duration != -1f ? _duration : duration, pathType).SetEase(this.easeType).SetDelay(delay);
                Update(tween, targetTransform, targetGraphic, targetGroup, targetRenderer);
                return tween;
            }
        }
    }
}
