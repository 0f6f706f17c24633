// Stand-in for Unity UI Extensions' UISimpleLineRenderer: a UILineRenderer coloured along its length by Gradient
// (times the graphic's colour). PointsToDraw is the number of points the line is drawn through (0 until it has
// points); GetPointAt gives a point at a fraction of the drawn line's length.
namespace UnityEngine.UI.Extensions
{
	public class UISimpleLineRenderer : UILineRenderer
	{
		public UnityEngine.Gradient Gradient = new UnityEngine.Gradient();

		public int PointsToDraw
		{
			get
			{
				return GetDrawnPoints().Length;
			}
		}

		/// <summary>
		/// The point at fraction t (0 to 1) of the drawn line's length, in local space.
		/// </summary>
		public Vector2 GetPointAt(float t)
		{
			Vector2[] points = GetDrawnPoints();
			if (points.Length == 0)
			{
				return Vector2.zero;
			}
			float total = 0f;
			for (int i = 1; i < points.Length; i++)
			{
				total += Vector2.Distance(points[i - 1], points[i]);
			}
			float target = Mathf.Clamp01(t) * total;
			for (int i = 1; i < points.Length; i++)
			{
				float length = Vector2.Distance(points[i - 1], points[i]);
				if (target <= length && length > 0f)
				{
					return Vector2.Lerp(points[i - 1], points[i], target / length);
				}
				target -= length;
			}
			return points[points.Length - 1];
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			base.OnPopulateMesh(vh);
			Vector2[] points = GetDrawnPoints();
			if (points.Length < 2)
			{
				return;
			}
			Vector2 start = points[0];
			Vector2 end = points[points.Length - 1];
			Vector2 axis = end - start;
			float lengthSquared = axis.sqrMagnitude;
			UIVertex vertex = new UIVertex();
			for (int i = 0; i < vh.currentVertCount; i++)
			{
				vh.PopulateUIVertex(ref vertex, i);
				// Position along the line from its first to its last point, 0 to 1.
				Vector2 offset = (Vector2)vertex.position - start;
				float time = lengthSquared > 0f ? Mathf.Clamp01(Vector2.Dot(offset, axis) / lengthSquared) : 0f;
				vertex.color = Gradient.Evaluate(time) * color;
				vh.SetUIVertex(vertex, i);
			}
		}
	}
}
