/*
 * Evaluates quadratic and cubic Bézier curves and samples them into point arrays. A preview
 * component draws them in the scene view: its own position is the start point and up to three
 * transforms are the others. Only x and y are computed.
 */
using UnityEngine;

public class SimpleBezierPathPreview : MonoBehaviour
    {
        public Transform point1;
        public Transform point2;
        public Transform point3;

        [Range(0f, 1f)]
        public float range;

        void OnDrawGizmos()
        {
            // Twenty samples per curve, reused for both curves.
            var points = new Vector3[20];

            if (point1 && point2)
            {
                SimpleBezierPath.GetPath(transform.position, point1.position, point2.position, ref points);
                SimpleBezierPath.DebugDrawPath(points);

                Vector3 point = default(Vector3);
                SimpleBezierPath.CalculateBezierPoint(range, transform.position, point1.position, point2.position, ref point);
                Gizmos.DrawSphere(point, 1);
            }

            // With three handles set, the cubic curve is drawn in addition to the quadratic one.
            if (point1 && point2 && point3)
            {
                SimpleBezierPath.GetPath(transform.position, point1.position, point2.position, point3.position, ref points);
                SimpleBezierPath.DebugDrawPath(points);

                Vector3 point = default(Vector3);
                // The sphere marks the point at parameter range along the curve.
                SimpleBezierPath.CalculateBezierPoint(range, transform.position, point1.position, point2.position, point3.position, ref point);
                Gizmos.DrawSphere(point, 1);
            }
        }
    }

    public class SimpleBezierPath
    {
        /// <summary>
        /// Samples at t = i/(n-1). With 20 points that gives 0, 1/19, and so on up to 1. A
        /// one-element array gives 0/0, which is NaN in float.
        /// </summary>
        public static void GetPath(Vector3 p0, Vector3 p1, Vector3 p2, ref Vector3[] points)
        {
            int pointsCount = points.Length;

            for (int i = 0; i < pointsCount; i++)
            {
                float i01 = (float)i / (pointsCount - 1);
                CalculateBezierPoint(i01, p0, p1, p2, ref points[i]);
            }
        }

        /// <summary>
        /// Writes only x and y, so point keeps whatever z it had. Example with r = 0.5: weights
        /// 0.25, 0.5, 0.25 on p0, p1, p2.
        /// </summary>
        public static void CalculateBezierPoint(float r, Vector3 p0, Vector3 p1, Vector3 p2, ref Vector3 point)
        {
            float r1 = 1 - r;

            point.x = r1 * r1 * p0.x + 2 * r * r1 * p1.x + r * r * p2.x;
            point.y = r1 * r1 * p0.y + 2 * r * r1 * p1.y + r * r * p2.y;
        }

        // cubic

        public static void GetPath(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, ref Vector3[] points)
        {
            int pointsCount = points.Length;

            for (int i = 0; i < pointsCount; i++)
            {
                float i01 = (float)i / (pointsCount - 1);
                CalculateBezierPoint(i01, p0, p1, p2, p3, ref points[i]);
            }
        }

        /// <summary>
        /// Binomial weights 1, 3, 3, 1. With r = 0.5 they come to 0.125, 0.375, 0.375 and 0.125.
        /// </summary>
        public static void CalculateBezierPoint(float r, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, ref Vector3 point)
        {
            float r1 = 1 - r;

            point.x = r1 * r1 * r1 * p0.x + 3 * r * r1 * r1 * p1.x + 3 * r * r * r1 * p2.x + r * r * r * p3.x;
            point.y = r1 * r1 * r1 * p0.y + 3 * r * r1 * r1 * p1.y + 3 * r * r * r1 * p2.y + r * r * r * p3.y;
        }

        public static void DebugDrawPath(Vector3[] points) // -V3013
        {
            for (int i = 0; i < points.Length - 1; i++)
            {
                // i % 2 is 0 or 1, so consecutive segments alternate red and green.
                Debug.DrawLine(points[i], points[i + 1], Color.Lerp(Color.red, Color.green, i % 2));
            }
        }
    }
