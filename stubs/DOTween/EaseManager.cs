// Stand-in for DOTween's DG.Tweening.Core.Easing.EaseManager: the easing formulas (Penner's equations,
// with DOTween's defaults: overshoot 1.70158, elastic period 0.3 / 0.45) and AnimationCurve easing.
using System;
using UnityEngine;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        const float PiOver2 = (float)(Math.PI * 0.5);
        const float TwoPi = (float)(Math.PI * 2);

        // Eased fraction (0..1, may overshoot) at time in 0..duration.
        public static float Evaluate(Ease easeType, AnimationCurve curve, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0f) return 1f;
            float t = time / duration;
            if (t < 0f) t = 0f; else if (t > 1f) t = 1f;
            if (easeType == Ease.INTERNAL_Custom)
            {
                if (curve == null) return t;
                Keyframe[] keys = curve.keys;
                float curveLength = keys != null && keys.Length > 0 ? keys[keys.Length - 1].time : 1f;
                return curve.Evaluate(t * curveLength);
            }
            return Evaluate(easeType, t, overshootOrAmplitude, period);
        }

        public static float Evaluate(Ease ease, float t, float s, float period)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * PiOver2);
                case Ease.OutSine: return (float)Math.Sin(t * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad:
                    t *= 2f;
                    if (t < 1f) return 0.5f * t * t;
                    t -= 1f;
                    return -0.5f * (t * (t - 2f) - 1f);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InOutCubic:
                    t *= 2f;
                    if (t < 1f) return 0.5f * t * t * t;
                    t -= 2f;
                    return 0.5f * (t * t * t + 2f);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: t -= 1f; return -(t * t * t * t - 1f);
                case Ease.InOutQuart:
                    t *= 2f;
                    if (t < 1f) return 0.5f * t * t * t * t;
                    t -= 2f;
                    return -0.5f * (t * t * t * t - 2f);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: t -= 1f; return t * t * t * t * t + 1f;
                case Ease.InOutQuint:
                    t *= 2f;
                    if (t < 1f) return 0.5f * t * t * t * t * t;
                    t -= 2f;
                    return 0.5f * (t * t * t * t * t + 2f);
                case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0f) return 0f;
                    if (t == 1f) return 1f;
                    t *= 2f;
                    if (t < 1f) return 0.5f * (float)Math.Pow(2, 10 * (t - 1f));
                    return 0.5f * (2f - (float)Math.Pow(2, -10 * (t - 1f)));
                case Ease.InCirc: return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc: t -= 1f; return (float)Math.Sqrt(1f - t * t);
                case Ease.InOutCirc:
                    t *= 2f;
                    if (t < 1f) return -0.5f * ((float)Math.Sqrt(1f - t * t) - 1f);
                    t -= 2f;
                    return 0.5f * ((float)Math.Sqrt(1f - t * t) + 1f);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    s *= 1.525f;
                    t *= 2f;
                    if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - t * 2f)) * 0.5f : OutBounce(t * 2f - 1f) * 0.5f + 0.5f;
                case Ease.InElastic: return InElastic(t, s, period == 0f ? 0.3f : period);
                case Ease.OutElastic: return OutElastic(t, s, period == 0f ? 0.3f : period);
                case Ease.InOutElastic:
                    {
                        float p = period == 0f ? 0.45f : period;
                        if (t == 0f) return 0f;
                        if (t == 1f) return 1f;
                        float a = s, sh;
                        if (a < 1f) { a = 1f; sh = p / 4f; }
                        else sh = p / TwoPi * (float)Math.Asin(1f / a);
                        t = t * 2f - 1f;
                        if (t < 0f) return -0.5f * (a * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t - sh) * TwoPi / p));
                        return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - sh) * TwoPi / p) * 0.5f + 1f;
                    }
                // DOTween's Flash eases read the period as the power of the ease; here the period
                // is never used, and the in, out or in-out shape comes from a fixed quadratic
                // curve chosen by the ease itself.
                case Ease.Flash: return Flash(t, s, 0);
                case Ease.InFlash: return Flash(t, s, -1);
                case Ease.OutFlash: return Flash(t, s, 1);
                case Ease.InOutFlash: return Flash(t, s, 2);
                case Ease.INTERNAL_Zero: return 1f;
                default: return t;
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        static float InElastic(float t, float a, float p)
        {
            if (t == 0f) return 0f;
            if (t == 1f) return 1f;
            float s;
            if (a < 1f) { a = 1f; s = p / 4f; }
            else s = p / TwoPi * (float)Math.Asin(1f / a);
            t -= 1f;
            return -(a * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t - s) * TwoPi / p));
        }

        static float OutElastic(float t, float a, float p)
        {
            if (t == 0f) return 0f;
            if (t == 1f) return 1f;
            float s;
            if (a < 1f) { a = 1f; s = p / 4f; }
            else s = p / TwoPi * (float)Math.Asin(1f / a);
            return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * TwoPi / p) + 1f;
        }

        // Flash eases: the value goes back and forth `flashes` times (the overshoot argument, rounded)
        // while moving towards the end; kind 0 = steady, -1 = slow start, 1 = slow end, 2 = both.
        static float Flash(float t, float overshoot, int kind)
        {
            int flashes = Math.Max(1, (int)Math.Ceiling(overshoot));
            float segment = 1f / flashes;
            int index = Math.Min(flashes - 1, (int)(t / segment));
            float local = (t - index * segment) / segment;
            float wave = (index % 2 == 0) ? local : 1f - local;
            float progress;
            switch (kind)
            {
                case -1: progress = t * t; break;
                case 1: progress = 1f - (1f - t) * (1f - t); break;
                case 2: progress = t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t); break;
                default: progress = t; break;
            }
            if (t >= 1f) return 1f;
            return progress + (wave - progress) * (1f - t);
        }
    }
}
