// Stand-in for DOTween Pro's DG.Tweening.DOTweenAnimation: a component that builds one tween of its
// GameObject (or of its target component) from its serialized settings when it wakes, with the
// GameObject as the tween's target and `id` as its id, so DOTween.Restart(gameObject, id) finds it.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum DOTweenAnimationType
    {
        None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, Text, PunchPosition, PunchRotation,
        PunchScale, ShakePosition, ShakeRotation, ShakeScale, CameraAspect, CameraBackgroundColor,
        CameraFieldOfView, CameraOrthoSize, CameraPixelRect, CameraRect, UIWidthHeight
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve;
        public LoopType loopType = LoopType.Restart;
        public int loops = 1;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool isIndependentUpdate;
        public bool autoKill = true;
        public bool isActive = true;
        public bool autoPlay = true;
        // Set on animations a window does not wait for before it counts as opened or closed.
        public bool doNotWait;

        public DOTweenAnimationType animationType;
        public Component target;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        public bool optionalBool0;
        public RotateMode optionalRotationMode = RotateMode.Fast;

        public UnityEvent onStart;
        public UnityEvent onPlay;
        public UnityEvent onUpdate;
        public UnityEvent onStepComplete;
        public UnityEvent onComplete;
        public UnityEvent onRewind;

        [System.NonSerialized] public Tween tween;

        void Awake()
        {
            CreateTween();
        }

        public void CreateTween()
        {
            if (!isActive || tween != null) return;
            Transform tr = target != null ? target.transform : transform;
            Tween t = null;
            // Only the cases below build a tween here; Text, the punch and shake types other than
            // PunchScale and ShakeRotation, and all camera types leave t null so nothing is
            // created, whereas DOTween Pro animates them.
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    t = tr.DOMove(endValueV3, duration, optionalBool0);
                    break;
                case DOTweenAnimationType.LocalMove:
                    t = tr.DOLocalMove(endValueV3, duration, optionalBool0);
                    break;
                case DOTweenAnimationType.Rotate:
                    t = tr.DORotate(endValueV3, duration, optionalRotationMode);
                    break;
                case DOTweenAnimationType.LocalRotate:
                    // A plain Vector3 tween of localEulerAngles, so optionalRotationMode is
                    // ignored here, unlike DOTween Pro, which calls DOLocalRotate with that mode.
                    t = DOTween.To(() => tr.localEulerAngles, x => tr.localEulerAngles = x, endValueV3, duration);
                    break;
                case DOTweenAnimationType.Scale:
                    t = optionalBool0 ? tr.DOScale(endValueFloat, duration) : tr.DOScale(endValueV3, duration);
                    break;
                case DOTweenAnimationType.Color:
                    t = ColorTween(false);
                    break;
                case DOTweenAnimationType.Fade:
                    t = ColorTween(true);
                    break;
                case DOTweenAnimationType.PunchScale:
                    t = tr.DOPunchScale(endValueV3, duration);
                    break;
                case DOTweenAnimationType.ShakeRotation:
                    // The strength is reduced to the length of endValueV3 here, where DOTween Pro
                    // passes the vector itself.
                    t = tr.DOShakeRotation(duration, endValueV3.magnitude);
                    break;
                case DOTweenAnimationType.UIWidthHeight:
                    RectTransform rt = tr as RectTransform;
                    if (rt != null) t = rt.DOSizeDelta(optionalBool0 ? new Vector2(endValueFloat, endValueFloat) : endValueV2, duration);
                    break;
            }
            if (t == null) return;
            TweenManager.RemoveActive(t);
            t.target = gameObject;
            t.id = id;
            t.delay = delay;
            t.delayComplete = delay <= 0f;
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            t.autoKill = autoKill;
            t.isRelative = isRelative;
            t.isIndependentUpdate = isIndependentUpdate;
            if (easeType == Ease.INTERNAL_Custom) t.SetEase(easeCurve); else t.SetEase(easeType);
            var from = t as TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>;
            // Only Vector3 tweens honour isFrom here; DOTween Pro applies From to every tweener,
            // colour and fade tweens included.
            if (from != null) from.isFrom = isFrom;
            if (onStart != null) t.onStart = onStart.Invoke;
            if (onPlay != null) t.onPlay = onPlay.Invoke;
            if (onUpdate != null) t.onUpdate = onUpdate.Invoke;
            if (onStepComplete != null) t.onStepComplete = onStepComplete.Invoke;
            if (onRewind != null) t.onRewind = onRewind.Invoke;
            t.onComplete = () => { if (onComplete != null) onComplete.Invoke(); };
            t.onKill = () => tween = null;
            t.isPlaying = autoPlay;
            TweenManager.AddActive(t);
            tween = t;
        }

        Tween ColorTween(bool fade)
        {
            Component c = target != null ? target : (Component)GetComponent<Graphic>() ?? GetComponent<SpriteRenderer>();
            if (c == null) c = GetComponent<CanvasGroup>();
            Graphic g = c as Graphic;
            if (g != null) return fade ? g.DOFade(endValueFloat, duration) : g.DOColor(endValueColor, duration);
            SpriteRenderer s = c as SpriteRenderer;
            if (s != null) return fade ? s.DOFade(endValueFloat, duration) : s.DOColor(endValueColor, duration);
            CanvasGroup cg = c as CanvasGroup;
            if (cg != null && fade) return cg.DOFade(endValueFloat, duration);
            return null;
        }

        public void DORestartById(string id)
        {
            DOTween.Restart(gameObject, id);
        }

        public void DOPlayById(string id)
        {
            DOTween.Play(gameObject, id);
        }

        public void DOComplete()
        {
            DOTween.Complete(gameObject);
        }

        void OnDestroy()
        {
            if (tween != null && tween.active) tween.Kill();
            tween = null;
        }
    }
}
