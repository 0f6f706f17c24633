/*
 * Moves target onto points[needValue], clamped to the last index; the other arguments are ignored.
 */
using UnityEngine;

public class UIProgressBarWithPoints : UIProgress
{
    public GameObject target;

    public Transform[] points;

    public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false)
    {
        target.transform.position = points[Mathf.Clamp(needValue, 0, points.Length - 1)].position;
    }
}
