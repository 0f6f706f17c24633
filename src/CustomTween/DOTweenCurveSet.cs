/*
 * Samples three AnimationCurves at the same time, one per axis, and passes the resulting Vector3
 * to a setter.
 */
using System;
using UnityEngine;

namespace CustomTween
{
    [Serializable]
    public struct DOTweenCurveSet
    {
        public AnimationCurve curveX;
        public AnimationCurve curveY;
        public AnimationCurve curveZ;

        public void DOPlay(float time, Action<Vector3> setter)
        {
            // Equals matches NaN, so a NaN time is skipped.
            if (time.Equals(float.NaN)) return;
            // All three curves must be assigned.
            float x = curveX.Evaluate(time);
            float y = curveY.Evaluate(time);
            float z = curveZ.Evaluate(time);
            setter?.Invoke(new Vector3(x, y, z));
        }
    }
}
