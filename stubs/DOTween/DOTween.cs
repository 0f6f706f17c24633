// Stand-in for DOTween's static DG.Tweening.DOTween: creating generic tweens (To, ToAlpha), sequences,
// and restarting tweens by target and id.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        /// <summary>
        /// Takes no settings and returns nothing here, unlike DOTween's Init, which accepts
        /// recycling, safe-mode and logging options and returns an object for setting tween
        /// capacity.
        /// </summary>
        public static void Init()
        {
            // Everything is set up on first use; Init only makes sure the driver exists early.
            TweenManager.EnsureComponent();
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            TweenManager.AddActive(s);
            return s;
        }

        internal static T Register<T>(T t) where T : Tween
        {
            TweenManager.AddActive(t);
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Register(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b, t) => a + (b - a) * t));
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Register(new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t)));
        }

        public static TweenerCore<long, long, NoOptions> To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return Register(new TweenerCore<long, long, NoOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b, t) => (long)Math.Round(a + (b - a) * (double)t)));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Register(new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b, t) => a + (b - a) * t));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Register(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b, t) => a + (b - a) * t));
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Register(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration,
                v => v, AddColor, LerpColor));
        }

        // A virtual tween: no getter, the setter gets the eased value between the two given.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float current = startValue;
            return To(() => current, x => { current = x; setter(x); }, endValue, duration);
        }

        // Tweens only the alpha of a colour; the other channels are read anew on each step.
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            Color end = new Color(0f, 0f, 0f, endValue);
            TweenerCore<Color, Color, ColorOptions> t = new TweenerCore<Color, Color, ColorOptions>(getter, setter, end, duration,
                v => v, AddColor, null);
            t.plugOptions.alphaOnly = true;
            t.evaluate = (a, b, e) =>
            {
                Color c = getter();
                c.a = a.a + (b.a - a.a) * e;
                return c;
            };
            return Register(t);
        }

        internal static Color AddColor(Color a, Color b)
        {
            return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        }

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // Restarts the tweens with this target and id; returns how many.
        public static int Restart(object target, object id, bool includeDelay = true, float changeDelayTo = -1f)
        {
            int count = 0;
            foreach (Tween t in TweenManager.FindByTarget(target, id))
            {
                if (changeDelayTo >= 0f) t.delay = changeDelayTo;
                TweenExtensions.Restart(t, includeDelay);
                count++;
            }
            return count;
        }

        internal static int Play(object target, object id)
        {
            int count = 0;
            foreach (Tween t in TweenManager.FindByTarget(target, id))
            {
                if (t.isPlaying || t.isComplete) continue;
                t.Play();
                count++;
            }
            return count;
        }

        internal static int Complete(object target)
        {
            int count = 0;
            foreach (Tween t in TweenManager.FindByTarget(target, null))
            {
                t.Complete();
                count++;
            }
            return count;
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in TweenManager.FindByTarget(target, null))
            {
                TweenManager.Kill(t, complete);
                count++;
            }
            return count;
        }
    }
}
