// Stand-in for DOTween's DG.Tweening.Sequence: a timeline of tweens and callbacks placed by Append,
// Join, Insert, Prepend and intervals, played as one tween (delay, loops, ease of its own).
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        internal sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public float End => tween == null ? start : start + ChildDuration(tween);
        }

        internal readonly List<Item> items = new List<Item>();
        // Where the last tween, callback or interval was placed: Join puts the next tween there too.
        internal float lastTweenInsertTime;
        // Where the timeline stood after the previous step (-1 = not yet stepped).
        float lastPosition = -1f;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal static float ChildDuration(Tween t)
        {
            float d = t.loops < 0 ? t.duration : t.duration * t.loops;
            return t.delay + d;
        }

        internal bool Adopt(Tween t)
        {
            if (t == null || !t.active || t.isSequenced || t == this) return false;
            TweenManager.RemoveActive(t);
            t.isSequenced = true;
            t.sequenceParent = this;
            t.isPlaying = true;
            // Inside a sequence an endless loop plays once.
            if (t.loops < 0) t.loops = 1;
            return true;
        }

        internal void InsertTween(float at, Tween t)
        {
            if (!Adopt(t)) return;
            items.Add(new Item { start = at, tween = t });
            RecalculateDuration();
        }

        internal void InsertCallbackAt(float at, TweenCallback callback)
        {
            items.Add(new Item { start = at, callback = callback });
            if (at > duration) duration = at;
        }

        internal void ShiftAll(float by)
        {
            foreach (Item item in items) item.start += by;
            lastTweenInsertTime += by;
            duration += by;
        }

        internal void RecalculateDuration()
        {
            foreach (Item item in items)
                if (item.End > duration) duration = item.End;
        }

        internal override void Startup() { }

        internal override void OnLoopRestart()
        {
            if (loopType == LoopType.Yoyo) return;
            // A restarting loop puts every target back where it started (last placed first).
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Tween t = items[i].tween;
                if (t != null && t.active) t.ResetToStart(false);
            }
            lastPosition = -1f;
        }

        internal override void ApplyAt(float loopPosition, int loopIndex, UpdateMode mode)
        {
            bool backwards = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            float position = backwards ? duration - loopPosition : loopPosition;
            if (easeType != Ease.Linear && duration > 0f) position = Eased(position) * duration;
            // Jumps that reset the timeline (Rewind, Restart, restarting loops) fire nothing.
            bool withCallbacks = mode == UpdateMode.Update;

            if (position >= lastPosition)
            {
                for (int i = 0; i < items.Count && active; i++)
                {
                    Item item = items[i];
                    if (item.callback != null)
                    {
                        if (item.start > lastPosition && item.start <= position && withCallbacks) Fire(item.callback);
                        continue;
                    }
                    Tween t = item.tween;
                    if (!t.active || position < item.start) continue;
                    float local = position - item.start;
                    if (t.isComplete && local - t.delay >= t.FullDuration) continue;
                    MoveChild(t, local, withCallbacks);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    Item item = items[i];
                    if (item.callback != null)
                    {
                        if (item.start < lastPosition && item.start >= position && withCallbacks) Fire(item.callback);
                        continue;
                    }
                    Tween t = item.tween;
                    if (!t.active || !t.startupDone) continue;
                    float local = position - item.start;
                    if (local < 0f) local = 0f;
                    MoveChild(t, local, withCallbacks);
                }
            }
            lastPosition = position;
            // Back at the very start by a jump: the callbacks placed at 0 fire again on the next step.
            if (mode == UpdateMode.Goto && position <= 0f) lastPosition = -1f;
        }

        static void MoveChild(Tween t, float local, bool withCallbacks)
        {
            // A child's own delay is time on the timeline before it moves.
            float moved = local - t.delay;
            if (moved < 0f)
            {
                if (!t.startupDone) return;
                moved = 0f;
            }
            t.Goto(moved, withCallbacks, withCallbacks ? UpdateMode.Update : UpdateMode.Goto);
        }
    }
}
