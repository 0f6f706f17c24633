using UnityEngine;

namespace LineEvent
{
    /// <summary>
    /// The line of a line event: one point per level, and a marker that stands on the point of
    /// the level given to SetData. TargetPosition is where the marker stands, so the level label
    /// (and the parrot with it) can be put or moved there.
    /// </summary>
    public class UILineProgressBar : UIProgressBarWithPoints
    {
        public Vector3 TargetPosition
        {
            get { return target.transform.position; }
        }

        public void SetData(int level)
        {
            SetData(points.Length, level, 0, false);
        }
    }
}
