/*
 * A layout group that places children in rows of constraintCount cells, starting from a chosen
 * corner. It can shift each later row sideways by a group gap and bend the rows vertically along a
 * circle-like curve, optionally tilting children along it. Layout input always reports one cell
 * plus padding on each axis. Preferred size instead comes from the grid size computed in the
 * vertical pass. The horizontal pass only anchors and sizes the children, and the vertical pass
 * sets both coordinates.
 */
using UnityEngine.UI;
using UnityEngine;


[AddComponentMenu("Layout/Horizontal Grid Layout Group", 153)]
public class UIHorizontalGridLayout : LayoutGroup
{
    public enum Corner
    {
        UpperLeft = 0,
        UpperRight = 1,
        LowerLeft = 2,
        LowerRight = 3
    }

    public enum Axis
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum Constraint
    {
        Flexible = 0,
        FixedColumnCount = 1,
        FixedRowCount = 2
    }

    [SerializeField]
    protected Corner m_StartCorner = Corner.UpperLeft;

    protected Axis m_StartAxis = Axis.Horizontal;

    [SerializeField]
    protected Vector2 m_CellSize = new Vector2(100, 100);

    [SerializeField]
    protected Vector2 m_Spacing = Vector2.zero;

    protected Constraint m_Constraint = Constraint.FixedRowCount;

    [SerializeField]
    protected int m_ConstraintCount = 3;

    /// <summary>
    /// An extra x shift per row, multiplied by the row index, applied only when positive.
    /// </summary>
    [SerializeField] protected float m_GroupsSpace;
    /// <summary>
    /// The radius of the vertical curve; a value approximately zero turns the curve off.
    /// </summary>
    [SerializeField] protected float m_CurveScale;
    /// <summary>
    /// When the curve is on, this also tilts each child to follow it.
    /// </summary>
    [SerializeField] protected bool m_CurveRotation = true;

    /// <summary>
    /// The occupied grid size, written by the vertical pass and returned as preferred width and
    /// height.
    /// </summary>
    protected Vector2 requiredSpace = new Vector2();

    protected UIHorizontalGridLayout()
    {
    }

    public Corner startCorner { get { return m_StartCorner; } set { SetProperty(ref m_StartCorner, value); } }
    public Vector2 cellSize { get { return m_CellSize; } set { SetProperty(ref m_CellSize, value); } }
    public Vector2 spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }
    /// <summary>
    /// The setters clamp constraintCount to at least 1 and groupsSpace to at least 0.
    /// </summary>
    public int constraintCount { get { return m_ConstraintCount; } set { SetProperty(ref m_ConstraintCount, Mathf.Max(1, value)); } }

    public float groupsSpace { get { return m_GroupsSpace; } set { SetProperty(ref m_GroupsSpace, Mathf.Max(0, value)); } }
    public float curveScale { get { return m_CurveScale; } set { SetProperty(ref m_CurveScale, value); } }
    public bool curveRotation { get { return m_CurveRotation; } set { SetProperty(ref m_CurveRotation, value); } }

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();
        // Min and preferred width are one cell plus horizontal padding, since the spacing terms
        // cancel. The value does not depend on the child count.
        SetLayoutInputForAxis(
            padding.horizontal + (cellSize.x + spacing.x) - spacing.x,
            padding.horizontal + (cellSize.x + spacing.x) - spacing.x,
            -1, 0);
    }

    public override void CalculateLayoutInputVertical()
    {
        // minRows is fixed at 1, so min and preferred height are padding.vertical + cellSize.y for
        // any number of children.
        int minRows;
        minRows = 1;
        
        float min = padding.vertical + (cellSize.y + spacing.y) * minRows - spacing.y;
        SetLayoutInputForAxis(min, min, -1, 1);
    }

    public override void SetLayoutHorizontal()
    {
        // Unity runs this horizontal pass before the vertical one, which is why only anchors and
        // sizes are driven here.
        SetCellsAlongAxis(0);
    }

    public override void SetLayoutVertical()
    {
        SetCellsAlongAxis(1);
    }

    private void SetCellsAlongAxis(int axis)
    {
        int count = rectChildren.Count;
        if (axis == 0)
        {
            // Only set the sizes
            for (int i = 0; i < count; i++)
            {
                RectTransform rect = rectChildren[i];

                // Registering these driven properties locks anchors, position and size of each
                // child in the editor while the group controls them.
                m_Tracker.Add(this, rect,
                    DrivenTransformProperties.Anchors |
                    DrivenTransformProperties.AnchoredPosition |
                    DrivenTransformProperties.SizeDelta);

                // Top-left anchors give SetChildAlongAxis a fixed corner to measure positions from
                // in the vertical pass.
                rect.anchorMin = Vector2.up;
                rect.anchorMax = Vector2.up;
                rect.sizeDelta = cellSize;
            }
            return;
        }

        int cellCountY = 1;
        int cellCountX = Mathf.Max(1, constraintCount);

        // This counts the rows needed. Subtracting 0.001 stops exact multiples from rounding up: 7
        // children in rows of 3 give ceil(2.332) = 3, and 6 give ceil(1.999) = 2.
        cellCountY = Mathf.CeilToInt(count / (float)cellCountX - 0.001f);

        // The corner enum splits into column side and row side, e.g. LowerRight = 3 gives cornerX
        // 1 and cornerY 1.
        int cornerX = (int)startCorner % 2;
        int cornerY = (int)startCorner / 2;

        int cellsPerMainAxis = cellCountX;

        // Columns shrink to the child count when children do not fill one row, e.g. 2 children
        // with constraintCount 3 give 2 columns.
        int actualCellCountX = Mathf.Clamp(cellCountX, 1, count);
        int actualCellCountY = Mathf.Clamp(cellCountY, 1, Mathf.CeilToInt(count / (float)cellsPerMainAxis));

        // Grid size is cells plus the gaps between them, e.g. 3 columns of 100 with spacing 10
        // give 320 wide.
        requiredSpace = new Vector2(
            actualCellCountX * cellSize.x + (actualCellCountX - 1) * spacing.x,
            actualCellCountY * cellSize.y + (actualCellCountY - 1) * spacing.y
        );
        
        // GetStartOffset places this block inside the rect by the group's child alignment and
        // padding.
        Vector2 startOffset = new Vector2(
            GetStartOffset(0, requiredSpace.x),
            GetStartOffset(1, requiredSpace.y)
        );
        

        for (int i = 0; i < count; i++)
        {
            int positionX;
            int positionY;
            positionX = i % cellsPerMainAxis;
            positionY = i / cellsPerMainAxis;

            // Right and lower start corners mirror the index within the actual column and row
            // counts.
            if (cornerX == 1) 
                positionX = actualCellCountX - 1 - positionX;
            if (cornerY == 1)
                positionY = actualCellCountY - 1 - positionY;

            // Each row shifts right by its row index times m_GroupsSpace, computed from the
            // unmirrored index. Example with constraintCount 3, cell 100, spacing 0 and
            // groupsSpace 20: child 4 sits in column 1 of row 1, at startOffset.x + 120.
            if(m_GroupsSpace > 0)
                SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * positionX + Mathf.Floor(i / (float)m_ConstraintCount) * m_GroupsSpace, cellSize[0]);
            else
                SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * positionX, cellSize[0]);
            if (!Mathf.Approximately(curveScale, 0))
            {
                // This reads the x set just above, so the x placement must come first. v = r -
                // sqrt(|r² - x²|) is 0 at x = 0 and grows as |x| nears r, e.g. r 500 and x 300
                // give 500 - 400 = 100.
                float v = (curveScale - Mathf.Sqrt(Mathf.Abs(curveScale * curveScale - Mathf.Pow(rectChildren[i].localPosition.x, 2))));

                // Besides the curve offset, every child gets the same extra spacing.y * (count -
                // 1), measured from the top.
                SetChildAlongAxis(rectChildren[i], 1, startOffset.y + (cellSize[1] + spacing[1]) * positionY + v + spacing.y * (count - 1), cellSize[1]);

                // The tilt is acos(x / r) in degrees minus 90. A child at x = 0 stays upright, and
                // x = r/2 gives 60 - 90 = -30 degrees.
                if (curveRotation)
                    rectChildren[i].localEulerAngles = new Vector3(0f, 0f, Mathf.Acos((rectChildren[i]).localPosition.x / curveScale) * Mathf.Rad2Deg - 90f);              
            }
            else
                SetChildAlongAxis(rectChildren[i], 1, startOffset.y + (cellSize[1] + spacing[1]) * positionY, cellSize[1]);
        }
    }
    /// <summary>
    /// Preferred sizes reflect the last vertical pass, not the layout input calculations.
    /// </summary>
    public override float preferredWidth { get => requiredSpace.x; }
    public override float preferredHeight { get => requiredSpace.y; }
}
