/*
 * Preset asset describing a UI line: key color, background gradient, thickness, Bezier settings,
 * points, a stage element sprite and a primitive sprite reference. OnEnable copies the serialized
 * values into non-serialized fields. The gradient, point array and stage element are rebuilt as
 * new objects, so changes through the properties don't reach the asset. Most properties return
 * these copies.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Presets
{
	using Gradient = UnityEngine.Gradient;
	[System.Serializable]
	[CreateAssetMenu(menuName = "Presets/LinePresetData")]
	public class LinePrimitivePresetData : PresetData
	{
		[SerializeField] private Color keyColor = Color.white;
		[SerializeField] private Gradient backGradient;
		[SerializeField] private float lineThikness = 40;
		[SerializeField] private int bezierSegmentPerCurve = 24;
		[SerializeField] private bool lineCaps = true;
		[SerializeField] private UILineRenderer.JoinType joinType = UILineRenderer.JoinType.Miter;
		[SerializeField] private UILineRenderer.BezierType bezierMode = UILineRenderer.BezierType.Basic;
		[SerializeField] private Vector2[] positions;
		[SerializeField] private SpriteObjectData stageElementData;
		[SerializeField] private AssetBundleSprite primitiveReference;

		public Color KeyColor => m_KeyColor;
		public Gradient BackGradient => m_BackGradient;
		public float LineThikness => m_LineThikness;
		public int BezierSegmentPerCurve => m_BezierSegmentPerCurve;
		public bool LineCaps => m_LineCaps;
		/// <summary>
		/// JoinType and BezierMode read the serialized fields directly rather than the copies.
		/// </summary>
		public UILineRenderer.JoinType JoinType => joinType;
		public UILineRenderer.BezierType BezierMode => bezierMode;
		public Vector2[] Positions => m_Positions;
		public SpriteObjectData StageElementData => m_StageElementData;
		public AssetBundleSprite PrimitiveReference => m_PrimitiveReference;

		[System.NonSerialized] private Color m_KeyColor;
		[System.NonSerialized] private Gradient m_BackGradient;
		[System.NonSerialized] private float m_LineThikness;
		[System.NonSerialized] private int m_BezierSegmentPerCurve;
		[System.NonSerialized] private bool m_LineCaps;
		[System.NonSerialized] private UILineRenderer.JoinType m_JoinType;
		[System.NonSerialized] private UILineRenderer.BezierType m_BezierMode;
		[System.NonSerialized] private Vector2[] m_Positions;
		[System.NonSerialized] private SpriteObjectData m_StageElementData;
		[System.NonSerialized] private AssetBundleSprite m_PrimitiveReference;

		void OnEnable()
		{
			m_KeyColor = keyColor;

			// A new Gradient is built from the asset's keys and mode, so editing BackGradient
			// leaves the asset gradient alone.
			var createdAlpha = backGradient.alphaKeys;
			var createColors = backGradient.colorKeys;
			m_BackGradient = new Gradient();
			m_BackGradient.SetKeys(createColors, createdAlpha);
			m_BackGradient.mode = backGradient.mode;
			m_LineThikness = lineThikness;

			m_BezierSegmentPerCurve = bezierSegmentPerCurve;

			m_LineCaps = lineCaps;
			m_JoinType = joinType;
			m_BezierMode = bezierMode;

			// A new array is filled with the points, so the asset's array is never returned.
			m_Positions = new Vector2[positions.Length];
			positions.CopyTo(m_Positions, 0);

			m_StageElementData = (SpriteObjectData)stageElementData.Clone();
			// The sprite reference is shared, not cloned.
			m_PrimitiveReference = primitiveReference;
		}
	}
}
