/*
 * Feeds three points to a UISimpleLineRenderer: the zero vector and the local positions of p1 and
 * p2. It does this every frame while onUpdate is set; Repaint can also be called directly.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public class LineRendererBezier3Curve : MonoBehaviour
    {
        public UISimpleLineRenderer line;
        public Transform p1;
        public Transform p2;
        /// <summary>
        /// Always the zero vector. p1 and p2 use localPosition, relative to their own parents.
        /// </summary>
        Vector2 p0 = Vector2.zero;
        Vector2[] m_points = new Vector2[3];
        /// <summary>
        /// When false, the line changes only through explicit Repaint calls.
        /// </summary>
        public bool onUpdate = true;


        public void Repaint()
        {
            if (line)
            {
                m_points[0] = p0;
                m_points[1] = p1.localPosition;
                m_points[2] = p2.localPosition;
                
                // The same array instance is assigned every time.
                line.Points = m_points;
            }
        }

        private void Update()
        {
            if (onUpdate)
            {
                Repaint();
            }
        }
    }
}
