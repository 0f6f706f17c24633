// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (Transform, Material, Component) and its modules
// for UI (Graphic, CanvasGroup, RectTransform, Slider), sprites, audio and TextMesh Pro: the DO...
// shortcuts the game calls. Each tween has the tweened object as its target.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static T Targeted<T>(T t, object target) where T : Tween
        {
            t.target = target;
            return DOTween.Register(t);
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, end, duration,
                v => v, (a, b) => a + b, (a, b, e) => Snap(a + (b - a) * e, snapping));
            t.plugOptions.snapping = snapping;
            return Targeted(t, target);
        }

        internal static TweenerCore<float, float, FloatOptions> F(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration, bool snapping = false)
        {
            TweenerCore<float, float, FloatOptions> t = new TweenerCore<float, float, FloatOptions>(getter, setter, end, duration,
                v => v, (a, b) => a + b, (a, b, e) => snapping ? (float)Math.Round(a + (b - a) * e) : a + (b - a) * e);
            t.plugOptions.snapping = snapping;
            return Targeted(t, target);
        }

        internal static TweenerCore<Color, Color, ColorOptions> C(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color end, float duration)
        {
            return Targeted(new TweenerCore<Color, Color, ColorOptions>(getter, setter, end, duration,
                v => v, DOTween.AddColor, DOTween.LerpColor), target);
        }

        internal static TweenerCore<Color, Color, ColorOptions> Alpha(object target, DOGetter<Color> getter, DOSetter<Color> setter, float end, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = DOTween.ToAlpha(getter, setter, end, duration);
            t.target = target;
            return t;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        // ---- Transform

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, x => target.position = x, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, 0, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, 1, endValue, duration, snapping);
        }

        // Moves one axis of the position; the other axes are read from the target on each step.
        static TweenerCore<Vector3, Vector3, VectorOptions> MoveAxis(Transform target, int axis, float endValue, float duration, bool snapping)
        {
            Vector3 end = axis == 0 ? new Vector3(endValue, 0f, 0f) : new Vector3(0f, endValue, 0f);
            TweenerCore<Vector3, Vector3, VectorOptions> t = V3(target, () => target.position, x => target.position = x, end, duration, snapping);
            t.evaluate = (a, b, e) =>
            {
                Vector3 now = target.position;
                float v = axis == 0 ? a.x + (b.x - a.x) * e : a.y + (b.y - a.y) * e;
                if (snapping) v = (float)Math.Round(v);
                if (axis == 0) now.x = v; else now.y = v;
                return now;
            };
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return V3(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion start = Quaternion.identity;
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = new TweenerCore<Quaternion, Vector3, QuaternionOptions>(
                () => target.rotation, x => target.rotation = x, endValue, duration,
                q => { start = q; return q.eulerAngles; }, (a, b) => a + b,
                (a, b, e) =>
                {
                    switch (mode)
                    {
                        case RotateMode.LocalAxisAdd: return start * Quaternion.Euler(b * e);
                        case RotateMode.WorldAxisAdd: return Quaternion.Euler(b * e) * start;
                        case RotateMode.FastBeyond360: return Quaternion.Euler(a + (b - a) * e);
                        default:
                            Vector3 d = new Vector3(DeltaAngle(a.x, b.x), DeltaAngle(a.y, b.y), DeltaAngle(a.z, b.z));
                            return Quaternion.Euler(a + d * e);
                    }
                });
            t.plugOptions.rotateMode = mode;
            return Targeted(t, target);
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }

        /// <summary>
        /// gizmoColor is accepted but never used here; in DOTween it only sets the colour of the
        /// path gizmo drawn in the editor, so leaving it out changes nothing at runtime.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Targeted(PathPlugin.Create(() => target.position, x => target.position = x, path, duration, pathType, pathMode, resolution), target);
        }

        /// <summary>
        /// As with DOPath, gizmoColor is ignored here, while DOTween uses it only to colour the
        /// editor gizmo of the path.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Targeted(PathPlugin.Create(() => target.localPosition, x => target.localPosition = x, path, duration, pathType, pathMode, resolution), target);
        }

        // Shakes the rotation around where it was, weaker towards the end, back to the start at the end.
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[count + 1];
            for (int i = 0; i < count; i++)
            {
                float power = fadeOut ? strength * (1f - (float)i / count) : strength;
                float spread = Mathf.Clamp(randomness, 0f, 180f) / 180f;
                offsets[i] = new Vector3(UnityEngine.Random.Range(-spread, spread), UnityEngine.Random.Range(-spread, spread), (i % 2 == 0 ? 1f : -1f)) * power;
            }
            offsets[count] = Vector3.zero;
            Quaternion start = Quaternion.identity;
            return Targeted(OffsetTween(() => target.localRotation, x => target.localRotation = x, q => { start = q; return q; },
                (s, o) => s * Quaternion.Euler(o), offsets, duration), target);
        }

        // Punches the scale out and back in decreasing swings, ending where it started.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[count + 1];
            for (int i = 0; i < count; i++)
            {
                float decay = 1f - (float)i / count;
                offsets[i] = i % 2 == 0 ? punch * decay : punch * (-decay * Mathf.Clamp01(elasticity));
            }
            offsets[count] = Vector3.zero;
            return Targeted(OffsetTween(() => target.localScale, x => target.localScale = x, v => v, (s, o) => s + o, offsets, duration), target);
        }

        // A tween through a row of offsets from the start value (starting at zero offset).
        static TweenerCore<T, T, NoOptions> OffsetTween<T>(DOGetter<T> getter, DOSetter<T> setter, Func<T, T> read, Func<T, Vector3, T> apply, Vector3[] offsets, float duration)
        {
            return new TweenerCore<T, T, NoOptions>(getter, setter, default(T), duration, read, null, (start, end, e) =>
            {
                float f = Mathf.Clamp01(e) * offsets.Length;
                int i = Math.Min((int)f, offsets.Length - 1);
                Vector3 from = i == 0 ? Vector3.zero : offsets[i - 1];
                Vector3 to = offsets[i];
                return apply(start, from + (to - from) * (f - i));
            });
        }

        // ---- Material

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
        {
            return C(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration)
        {
            // DOTween first checks that the material has the property, and if it doesn't it logs a
            // warning and returns null with no tween; this stub has no such check and always
            // builds a tween on the given property name.
            return F(target, () => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration);
        }

        // ---- Any component: the tweens that have it as target

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return ShortcutExtensions.C(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Alpha(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.F(target, () => target.alpha, x => target.alpha = x, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, snapping);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, snapping);
        }

        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.F(target, () => target.value, x => target.value = x, endValue, duration, snapping);
        }

        static TweenerCore<Vector2, Vector2, VectorOptions> V2(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 end, float duration, bool snapping)
        {
            TweenerCore<Vector2, Vector2, VectorOptions> t = new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, end, duration,
                v => v, (a, b) => a + b, (a, b, e) =>
                {
                    Vector2 v = a + (b - a) * e;
                    return snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
                });
            t.plugOptions.snapping = snapping;
            return ShortcutExtensions.Targeted(t, target);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ShortcutExtensions.C(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ShortcutExtensions.Alpha(target, () => target.color, x => target.color = x, endValue, duration);
        }
    }

    public static class DOTweenModuleAudio
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
        {
            if (endValue < 0f) endValue = 0f; else if (endValue > 1f) endValue = 1f;
            return ShortcutExtensions.F(target, () => target.volume, x => target.volume = x, endValue, duration);
        }
    }

    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this TMP_Text target, Color endValue, float duration)
        {
            return ShortcutExtensions.C(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMP_Text target, float endValue, float duration)
        {
            return ShortcutExtensions.Alpha(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static TweenerCore<int, int, NoOptions> DOMaxVisibleCharacters(this TMP_Text target, int endValue, float duration)
        {
            TweenerCore<int, int, NoOptions> t = DOTween.To(() => target.maxVisibleCharacters, x => target.maxVisibleCharacters = x, endValue, duration);
            t.target = target;
            return t;
        }
    }
}
