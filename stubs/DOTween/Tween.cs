// Stand-in for DOTween's DG.Tweening.Tween: the state every tween and sequence shares (delay, loops,
// ease, callbacks, play state) and the stepping logic that moves it along the engine stand-in's frames.
using System;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object id;
        public object target;
        public float timeScale = 1f;

        internal float duration;
        internal float delay;
        internal float elapsedDelay;
        internal bool delayComplete = true;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool autoKill = true;
        internal bool isRelative;
        internal bool isIndependentUpdate;
        internal Ease easeType = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal float easeOvershootOrAmplitude = 1.70158f;
        internal float easePeriod;

        internal TweenCallback onPlay, onStart, onUpdate, onComplete, onKill, onStepComplete, onPause, onRewind;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool startupDone;
        internal bool playedOnce;
        internal bool isSequenced;
        internal Sequence sequenceParent;

        // Position over all loops (0..FullDuration) and the loops already done.
        internal float fullPosition;
        internal int completedLoops;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal float LoopPosition => isComplete ? duration : fullPosition - completedLoops * duration;

        // Reads start values on the first step (after any delay).
        internal abstract void Startup();

        // Sets the target for a position (0..duration) inside loop number loopIndex.
        internal abstract void ApplyAt(float loopPosition, int loopIndex, UpdateMode mode);

        // Called when a Restart/Yoyo/Incremental loop begins again.
        internal virtual void OnLoopRestart() { }

        internal float Eased(float position)
        {
            return Core.Easing.EaseManager.Evaluate(easeType, easeCurve, position, duration, easeOvershootOrAmplitude, easePeriod);
        }

        // One frame of the frame loop for a tween that is not inside a sequence.
        internal void Step(float deltaTime)
        {
            if (!active || !isPlaying || isComplete) return;
            deltaTime *= timeScale;
            if (!delayComplete)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay) return;
                deltaTime = elapsedDelay - delay;
                elapsedDelay = delay;
                delayComplete = true;
            }
            if (!playedOnce)
            {
                playedOnce = true;
                if (!startupDone) DoStartup(true);
                Fire(onPlay);
            }
            Goto(fullPosition + deltaTime, true, UpdateMode.Update);
        }

        internal void DoStartup(bool withCallbacks)
        {
            if (startupDone) return;
            startupDone = true;
            Startup();
            if (withCallbacks) Fire(onStart);
        }

        // Moves the tween to a position over all its loops, firing the callbacks on the way when asked.
        internal void Goto(float toPosition, bool withCallbacks, UpdateMode mode)
        {
            if (!active) return;
            if (!startupDone) DoStartup(withCallbacks);
            if (!active) return;
            if (toPosition < 0f) toPosition = 0f;
            float full = FullDuration;
            if (toPosition > full) toPosition = full;
            if (isComplete && toPosition >= full) return;
            bool wasComplete = isComplete;

            if (toPosition < fullPosition || (isComplete && toPosition < full))
            {
                // Going back: no loop callbacks, just land on the right loop.
                isComplete = false;
                int loop = duration > 0f ? (int)(toPosition / duration) : 0;
                if (loops > 0 && loop >= loops) loop = loops - 1;
                if (loop != completedLoops)
                {
                    completedLoops = loop;
                    OnLoopRestart();
                }
                fullPosition = toPosition;
                ApplyAt(toPosition - completedLoops * duration, completedLoops, mode);
                if (!active) return;
                if (withCallbacks) Fire(onUpdate);
                return;
            }

            while (active)
            {
                float loopEnd = (completedLoops + 1) * duration;
                if (duration > 0f && toPosition < loopEnd)
                {
                    fullPosition = toPosition;
                    ApplyAt(toPosition - completedLoops * duration, completedLoops, mode);
                    break;
                }
                // This loop ends here.
                ApplyAt(duration, completedLoops, mode);
                if (!active) return;
                completedLoops++;
                fullPosition = completedLoops * duration;
                if (loops >= 0 && completedLoops >= loops)
                {
                    completedLoops = loops;
                    fullPosition = full;
                    isComplete = true;
                    if (withCallbacks) Fire(onStepComplete);
                    break;
                }
                if (withCallbacks) Fire(onStepComplete);
                OnLoopRestart();
                // A tween without length moves one loop per step.
                if (duration <= 0f) break;
            }
            if (!active) return;
            if (withCallbacks) Fire(onUpdate);
            if (isComplete && !wasComplete)
            {
                if (!isSequenced) isPlaying = false;
                if (withCallbacks) Fire(onComplete);
                if (autoKill && !isSequenced && active) TweenManager.Kill(this);
            }
        }

        // Back to the start of the first loop, values included, without callbacks.
        internal void ResetToStart(bool includeDelay)
        {
            if (startupDone)
            {
                if (completedLoops != 0 || isComplete)
                {
                    isComplete = false;
                    completedLoops = 0;
                    OnLoopRestart();
                }
                fullPosition = 0f;
                ApplyAt(0f, 0, UpdateMode.Goto);
            }
            isComplete = false;
            completedLoops = 0;
            fullPosition = 0f;
            if (includeDelay)
            {
                elapsedDelay = 0f;
                delayComplete = delay <= 0f;
            }
        }

        // The library's safe mode: a callback that throws is logged and the tween goes on.
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // The library's safe mode: a tween whose target object was destroyed is killed quietly.
        internal bool TargetIsGone()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            return !ReferenceEquals(unityTarget, null) && unityTarget == null;
        }
    }
}
