/*
 * Serializable wrapper that evaluates one AnimationCurve at a given time and passes the float
 * result to a setter.
 */
using System;
using UnityEngine;

namespace CustomTween
{
    [Serializable]
    public struct DOTweenCurve
    {
        public AnimationCurve curve;

        public void DOPlay(float time, Action<float> setter)
        {
            // Unlike ==, Equals treats NaN as equal to NaN, so a NaN time is skipped.
            if (time.Equals(float.NaN)) return;
            float value = curve.Evaluate(time);
            setter?.Invoke(value);
        }
    }
}
