// Stand-in for DOTween's DG.Tweening.Tweener and DG.Tweening.Core.TweenerCore<T1,T2,TPlugOptions>:
// a tween of one value read by a getter and written by a setter, eased between a start value taken
// on its first step and an end value.
using System;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal Tweener() { easeType = DOTween.defaultEaseType; }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;

        internal T2 startValue;
        internal T2 endValue;
        internal bool isFrom;

        // How this kind of value is read, offset and eased (the library's plugin for the type).
        internal Func<T1, T2> read;
        internal Func<T2, T2, T2> add;
        internal Func<T2, T2, float, T1> evaluate;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> read, Func<T2, T2, T2> add, Func<T2, T2, float, T1> evaluate)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration < 0f ? 0f : duration;
            this.read = read;
            this.add = add;
            this.evaluate = evaluate;
        }

        internal override void Startup()
        {
            T2 current = read(getter());
            if (isFrom)
            {
                startValue = isRelative && add != null ? add(current, endValue) : endValue;
                endValue = current;
            }
            else
            {
                startValue = current;
                if (isRelative && add != null) endValue = add(current, endValue);
            }
        }

        internal override void ApplyAt(float loopPosition, int loopIndex, UpdateMode mode)
        {
            if (TargetIsGone())
            {
                TweenManager.Kill(this, false);
                return;
            }
            bool backwards = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            float eased = Eased(backwards ? duration - loopPosition : loopPosition);
            // Incremental loops go on from where the previous loop ended.
            if (loopType == LoopType.Incremental) eased += loopIndex;
            try { setter(evaluate(startValue, endValue, eased)); }
            catch (Exception e)
            {
                // Safe mode: a target that can no longer be set ends its tween.
                UnityEngine.Debug.LogWarning("DOTween: tween killed, its target could not be set: " + e.Message);
                TweenManager.Kill(this, false);
            }
        }
    }
}
