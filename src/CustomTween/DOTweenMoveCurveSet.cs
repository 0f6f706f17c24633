/*
 * Turns the move curve's keys into world path points. Each key's time and value form a point in a
 * unit frame where time runs along the start-to-end line and value runs across it. That frame is
 * rotated by the line's XY angle, scaled by its XY length and offset to the start. Depth is added
 * only when the start-to-end direction tilts in Z within a set range.
 */
using System;
using UnityEngine;

namespace CustomTween
{
    [Serializable]
    public struct DOTweenMoveCurveSet
    {
        public AnimationCurve curve;

        public void BuildPathByAnimationCurves(Vector3 startPoint, Vector3 endPoint, out Vector3[] points)
        {
            // With fewer than two keys the path is a straight two-point line.
            if (curve.keys.Length < 2)
            {
                points = new Vector3[2] { startPoint, endPoint };
                return;
            }
            points = new Vector3[curve.keys.Length];
            // Example: start (0,0) and end (0,2) give 90 degrees and scale 2, so key (1,0) maps to
            // (0,1)*2 = (0,2), landing on the end point.
            float yAngle = Vector2.SignedAngle(Vector2.right, endPoint - startPoint);
            float angleRad = yAngle * Mathf.Deg2Rad;
            float scale = Vector2.Distance(endPoint, startPoint);
            bool withOffset = false;
            // Signed angle about the left axis between the offset's YZ part and its Y part; only
            // values in [0,90) add depth.
            float zDistance = Vector3.SignedAngle(new Vector3(0f, (endPoint - startPoint).y, (endPoint - startPoint).z), new Vector3(0f, (endPoint - startPoint).y, 0f), Vector3.left);
            if (zDistance >= 0f && zDistance < 90f)
            {
                withOffset = true;
            }
            for (int i = 0; i < curve.keys.Length; i++)
            {
                float x = curve.keys[i].time;
                float y = curve.keys[i].value;
                float x1 = x * Mathf.Cos(angleRad) - y * Mathf.Sin(angleRad);
                float y1 = x * Mathf.Sin(angleRad) + y * Mathf.Cos(angleRad);
                points[i] = new Vector3(x1, y1) * scale + startPoint;
                if (withOffset)
                    points[i].z = (points[i].y - startPoint.y) * Mathf.Tan(zDistance * Mathf.Deg2Rad) + startPoint.z;
            }
        }
    }
}
