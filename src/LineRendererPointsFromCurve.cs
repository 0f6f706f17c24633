/*
 * Draws a quadratic Bézier curve into a LineRenderer: it runs from the local origin, bends toward
 * P1 and ends at P2, using pointsCount evenly spaced samples, and Update redraws it every frame
 * while onUpdate is set.
 */
using UnityEngine;

public class LineRendererPointsFromCurve : MonoBehaviour
{
    public LineRenderer line;
    public Transform P1;
    public Transform P2;
    public int pointsCount = 20;

    private Vector3 P0 = Vector3.zero;

    public bool onUpdate = true;

    public Vector3 Evaluate(float t)
    {
        // Quadratic Bézier with P0 fixed at zero; P1 and P2 are read as localPosition, so the
        // curve lives in their parent's space.
        return (1f - t) * (1f - t) * P0 + 2f * t * (1f - t) * P1.localPosition + t * t * P2.localPosition;
    }

    public void Repaint()
    {
        if (line && P1 && P2)
        {
            if (line.numPositions != pointsCount)
            {
                line.numPositions = pointsCount;
            }
            for (var i = 0; i < pointsCount; ++i)
                line.SetPosition(i, Evaluate(i / (pointsCount - 1f)));
        }
    }

    void Update()
    {
        if (onUpdate) Repaint();
    }
}
