// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions: the chained settings (ease, delay, loops,
// auto-kill, target, callbacks) and the Sequence building calls (Append, Join, Insert, Prepend,
// intervals, callbacks).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.easeType = ease;
            t.easeCurve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.easeType = Ease.INTERNAL_Custom;
            t.easeCurve = animCurve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.delay = delay < 0f ? 0f : delay;
            if (!t.startupDone)
            {
                t.elapsedDelay = 0f;
                t.delayComplete = t.delay <= 0f;
            }
            if (t.isSequenced) t.sequenceParent.RecalculateDuration();
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || !t.active) return t;
            // DOTween also turns any count below -1 into -1 (infinite loops); this stub changes
            // only 0, to 1, and keeps other negative counts as given, which Complete still treats
            // as endless because it checks loops < 0.
            t.loops = loops == 0 ? 1 : loops;
            if (t.isSequenced) t.sequenceParent.RecalculateDuration();
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.onUpdate = action;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.onStart = action;
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.onPlay = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s == null || !s.active || s.startupDone) return s;
            float at = s.duration;
            s.lastTweenInsertTime = at;
            s.InsertTween(at, t);
            return s;
        }

        // Places the tween where the last tween, callback or interval was added.
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s == null || !s.active || s.startupDone) return s;
            s.InsertTween(s.lastTweenInsertTime, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s == null || !s.active || s.startupDone) return s;
            s.lastTweenInsertTime = atPosition;
            s.InsertTween(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s == null || !s.active || s.startupDone) return s;
            s.lastTweenInsertTime = s.duration;
            s.duration += interval;
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s == null || !s.active || s.startupDone) return s;
            s.ShiftAll(interval);
            s.lastTweenInsertTime = 0f;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s == null || !s.active || s.startupDone || callback == null) return s;
            s.lastTweenInsertTime = s.duration;
            s.InsertCallbackAt(s.duration, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s == null || !s.active || s.startupDone || callback == null) return s;
            s.lastTweenInsertTime = atPosition;
            s.InsertCallbackAt(atPosition, callback);
            return s;
        }
    }
}
