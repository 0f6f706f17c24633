// Stand-in for DOTween's DG.Tweening.TweenExtensions: controlling a tween (Play, Pause, Restart,
// Rewind, Complete, Kill) and asking about it (IsActive, IsPlaying, IsComplete, Duration, Elapsed).
// As in the library, a null or killed tween is answered quietly.
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.isSequenced) return t;
            if (!t.isPlaying && !t.isComplete)
            {
                t.isPlaying = true;
                if (t.playedOnce) Tween.Fire(t.onPlay);
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.isSequenced) return t;
            if (t.isPlaying)
            {
                t.isPlaying = false;
                Tween.Fire(t.onPause);
            }
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || !t.active || t.isSequenced) return;
            if (changeDelayTo >= 0f) t.delay = changeDelayTo;
            t.ResetToStart(includeDelay);
            t.playedOnce = false;
            t.isPlaying = true;
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.isSequenced) return;
            bool moved = t.fullPosition > 0f || t.isComplete;
            t.ResetToStart(includeDelay);
            t.isPlaying = false;
            t.playedOnce = false;
            if (moved) Tween.Fire(t.onRewind);
        }

        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        // Jumps to the end and fires OnComplete; an endless loop can't be completed.
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.isSequenced || t.loops < 0 || t.isComplete) return;
            t.delayComplete = true;
            t.Goto(t.FullDuration, true, withCallbacks ? UpdateMode.Update : UpdateMode.Goto);
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.isSequenced) return;
            TweenManager.Kill(t, complete);
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying && !t.isComplete;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            return includeLoops ? t.FullDuration : t.duration;
        }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            return includeLoops ? t.fullPosition : t.LoopPosition;
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            if (includeLoops)
            {
                float full = t.FullDuration;
                if (float.IsInfinity(full)) return t.duration > 0f ? t.LoopPosition / t.duration : 1f;
                return full > 0f ? t.fullPosition / full : (t.isComplete ? 1f : 0f);
            }
            return t.duration > 0f ? t.LoopPosition / t.duration : (t.isComplete ? 1f : 0f);
        }
    }
}
