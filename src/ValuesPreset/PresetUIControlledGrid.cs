/*
 * Stores a UIControlledGrid layout as an asset. SetValues writes the nine stored fields onto a
 * grid, and GetValues reads a grid's current values back into the asset. Both go field for field
 * in the same order, so reading and then applying writes back the same nine values.
 */
using ControlledLayout;
using UnityEngine;
using UnityEngine.UI;

namespace ValuesPreset
{
    [CreateAssetMenu( menuName = "Scriptable Objects/Presets/UIControlledGrid" )]
    public class PresetUIControlledGrid : Preset<UIControlledGrid>
    {
        public RectOffset padding = new RectOffset();

        public TextAnchor childAlignment;

        /// <summary>
        /// A new asset starts with 100 by 100 cells, zero spacing, a constraint count of 2 and
        /// container resizing switched on.
        /// </summary>
        public Vector2 cellSize = new Vector2( 100, 100 );

        public Vector2 spacing = Vector2.zero;

        public GridLayoutGroup.Corner startCorner;

        public GridLayoutGroup.Axis startAxis;

        public GridLayoutGroup.Constraint m_Constraint;

        public int m_ConstraintCount = 2;

        public bool m_resizeContainer = true;

        public override void SetValues( UIControlledGrid target )
        {
            target.padding = padding;
            target.childAlignment = childAlignment;
            target.cellSize = cellSize;
            target.spacing = spacing;
            target.startCorner = startCorner;
            target.startAxis = startAxis;
            target.m_Constraint = m_Constraint;
            target.m_ConstraintCount = m_ConstraintCount;
            target.m_resizeContainer = m_resizeContainer;
        }

        public override void GetValues( UIControlledGrid source )
        {
            padding = source.padding;
            childAlignment = source.childAlignment;
            cellSize = source.cellSize;
            spacing = source.spacing;
            startCorner = source.startCorner;
            startAxis = source.startAxis;
            m_Constraint = source.m_Constraint;
            m_ConstraintCount = source.m_ConstraintCount;
            m_resizeContainer = source.m_resizeContainer;
        }
    }
}
