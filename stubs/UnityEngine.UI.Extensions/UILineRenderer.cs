// Stand-in for Unity UI Extensions' UILineRenderer: a line through its points (optionally a chain of cubic Bezier
// curves), built as one quad per segment of the given thickness with optional caps. The mesh is kept; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/Primitives/UILineRenderer")]
    [RequireComponent(typeof(RectTransform))]
    public class UILineRenderer : UIPrimitiveBase
    {
        private enum SegmentType { Start, Middle, End, Full }

        public enum JoinType { Bevel, Miter }

        public enum BezierType { None, Quick, Basic, Improved, Catenary }

        [SerializeField] internal Vector2[] m_points;
        [SerializeField] private float lineThickness = 2;
        [SerializeField] private bool relativeSize;
        [SerializeField] private bool lineList;
        [SerializeField] private bool lineCaps;
        [SerializeField] private int bezierSegmentsPerCurve = 10;

        public JoinType LineJoins = JoinType.Bevel;
        public BezierType BezierMode = BezierType.None;

        public float LineThickness
        {
            get { return lineThickness; }
            set { lineThickness = value; SetAllDirty(); }
        }

        public bool RelativeSize
        {
            get { return relativeSize; }
            set { relativeSize = value; SetAllDirty(); }
        }

        public bool LineList
        {
            get { return lineList; }
            set { lineList = value; SetAllDirty(); }
        }

        public bool LineCaps
        {
            get { return lineCaps; }
            set { lineCaps = value; SetAllDirty(); }
        }

        public int BezierSegmentsPerCurve
        {
            get { return bezierSegmentsPerCurve; }
            set { bezierSegmentsPerCurve = value; }
        }

        public Vector2[] Points
        {
            get { return m_points; }
            set
            {
                if (m_points == value) return;
                m_points = value;
                SetAllDirty();
            }
        }

        // The points the line is drawn through: the Bezier chain when a Bezier mode is set (p0..p3, p3..p6, ...).
        protected Vector2[] GetDrawnPoints()
        {
            var pointsToDraw = m_points;
            if (pointsToDraw == null) return new Vector2[0];
            // Every Bezier mode other than None gives the same plain cubic chain here, while the
            // UI Extensions component computes its modes differently.
            if (BezierMode != BezierType.None && pointsToDraw.Length > 3)
            {
                int segments = Mathf.Max(1, bezierSegmentsPerCurve);
                var path = new List<Vector2>();
                for (int i = 0; i + 3 < pointsToDraw.Length; i += 3)
                {
                    var p0 = pointsToDraw[i];
                    var p1 = pointsToDraw[i + 1];
                    var p2 = pointsToDraw[i + 2];
                    var p3 = pointsToDraw[i + 3];
                    for (int s = (i == 0 ? 0 : 1); s <= segments; s++)
                    {
                        float t = (float)s / segments;
                        float u = 1f - t;
                        path.Add(u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3);
                    }
                }
                pointsToDraw = path.ToArray();
            }
            return IncreaseResolution(pointsToDraw);
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            var points = GetDrawnPoints();
            if (points.Length < 2) return;

            float sizeX = rectTransform.rect.width;
            float sizeY = rectTransform.rect.height;
            float offsetX = -rectTransform.pivot.x * sizeX;
            float offsetY = -rectTransform.pivot.y * sizeY;
            if (!relativeSize)
            {
                sizeX = 1;
                sizeY = 1;
            }

            var scaled = new Vector2[points.Length];
            for (int i = 0; i < points.Length; i++)
                scaled[i] = new Vector2(points[i].x * sizeX + offsetX, points[i].y * sizeY + offsetY);

            int step = lineList ? 2 : 1;
            for (int i = 1; i < scaled.Length; i += step)
            {
                var start = scaled[i - 1];
                var end = scaled[i];
                if (start == end) continue;
                bool first = i == 1;
                bool last = i + step >= scaled.Length;
                if (lineCaps && (first || lineList)) AddSegment(vh, start, start - (end - start).normalized * lineThickness / 2f, SegmentType.Start);
                // LineJoins is never read, so no bevel or miter pieces are added between segments,
                // unlike the UI Extensions component, which adds join geometry in this mode.
                AddSegment(vh, start, end, SegmentType.Middle);
                if (lineCaps && (last || lineList)) AddSegment(vh, end, end + (end - start).normalized * lineThickness / 2f, SegmentType.End);
            }
        }

        private void AddSegment(VertexHelper vh, Vector2 start, Vector2 end, SegmentType type)
        {
            var offset = new Vector2(start.y - end.y, end.x - start.x).normalized * lineThickness / 2f;
            var v1 = start - offset;
            var v2 = start + offset;
            var v3 = end + offset;
            var v4 = end - offset;
            var uvs = type == SegmentType.Middle
                ? new[] { new Vector2(0.5f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), new Vector2(0.5f, 0f) }
                : new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(0.5f, 1f), new Vector2(0.5f, 0f) };
            vh.AddUIVertexQuad(SetVbo(new[] { v1, v2, v3, v4 }, uvs));
        }
    }
}
