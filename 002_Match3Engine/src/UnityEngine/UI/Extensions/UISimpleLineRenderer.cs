using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
	/// <summary>
	/// A UI polyline through Points (in local space), lineThickness wide, one quad per segment,
	/// coloured along its length by Gradient (times the graphic's colour).
	/// </summary>
	public class UISimpleLineRenderer : MaskableGraphic
	{
		[SerializeField]
		private Vector2[] m_points = new Vector2[0];

		public float lineThickness = 2f;

		public UnityEngine.Gradient Gradient = new UnityEngine.Gradient();

		public Vector2[] Points
		{
			get
			{
				return m_points;
			}
			set
			{
				m_points = value ?? new Vector2[0];
				SetVerticesDirty();
			}
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			if (m_points.Length < 2)
			{
				return;
			}
			float total = 0f;
			for (int i = 1; i < m_points.Length; i++)
			{
				total += Vector2.Distance(m_points[i - 1], m_points[i]);
			}
			float passed = 0f;
			for (int i = 1; i < m_points.Length; i++)
			{
				Vector2 start = m_points[i - 1];
				Vector2 end = m_points[i];
				float length = Vector2.Distance(start, end);
				if (length <= 0f)
				{
					continue;
				}
				Vector2 side = new Vector2(start.y - end.y, end.x - start.x) / length * (lineThickness * 0.5f);
				Color startColor = GetColor(total > 0f ? passed / total : 0f);
				passed += length;
				Color endColor = GetColor(total > 0f ? passed / total : 1f);
				int index = vh.currentVertCount;
				vh.AddVert(start - side, startColor, Vector4.zero);
				vh.AddVert(start + side, startColor, Vector4.zero);
				vh.AddVert(end + side, endColor, Vector4.zero);
				vh.AddVert(end - side, endColor, Vector4.zero);
				vh.AddTriangle(index, index + 1, index + 2);
				vh.AddTriangle(index + 2, index + 3, index);
			}
		}

		private Color GetColor(float time)
		{
			return Gradient.Evaluate(time) * color;
		}
	}
}
