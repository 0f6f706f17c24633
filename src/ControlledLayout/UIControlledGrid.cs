using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ControlledLayout
{
	/// <summary>
	/// Grid that places only the children listed in rectChildren and positions them when
	/// CalculateLayout is called.
	/// </summary>
	[AddComponentMenu("Layout/UI Controlled Grid Layout", 251)]
	public class UIControlledGrid : UIControlledLayout
	{
		/// <summary>
		/// Which corner should the first cell be placed in?
		/// </summary>
		public GridLayoutGroup.Corner startCorner;

		/// <summary>
		/// Which axis should cells be placed along first
		/// </summary>
		/// <remarks>
		/// Precisely describes in what order cells should be placed. If for instance the axis is set to Axis.Vertical, the LayoutGroup will place
		/// children top to bottom first, and then left to right.
		/// </remarks>
		public GridLayoutGroup.Axis startAxis;

		/// <summary>
		/// The size to use for each cell in the grid.
		/// </summary>
		public Vector2 cellSize = new Vector2(100f, 100f);

		/// <summary>
		/// The spacing to use between layout elements in the grid on both axes.
		/// </summary>
		public Vector2 spacing = Vector2.zero;

		/// <summary>
		/// Which constraint to use for the GridLayoutGroup.
		/// </summary>
		public GridLayoutGroup.Constraint m_Constraint;

		/// <summary>
		/// How many cells to use for the constrained layout
		/// </summary>
		public int m_ConstraintCount = 2;

		/// <summary>
		/// When true, the container is resized along its growing axis: its height for fixed
		/// columns, its width for fixed rows.
		/// </summary>
		public bool m_resizeContainer = true;

		public override void CalculateLayout()
		{
			base.CalculateLayout();
			// columns only sets the width input. With fixed rows, 7 children in 2 rows give
			// ceil(3.5) = 4 columns.
			int columns = 0;
			if (m_Constraint == GridLayoutGroup.Constraint.FixedColumnCount)
			{
				columns = m_ConstraintCount;
			}
			else if (m_Constraint == GridLayoutGroup.Constraint.FixedRowCount)
			{
				// The -0.001 stops float error from adding a column on an exact fit: 6/2 = 3 stays
				// 3.
				columns = Mathf.CeilToInt((float)rectChildren.Count / m_ConstraintCount - 0.001f);
			}
			else
			{
				columns = 1;
			}
			// Width = padding + columns·(cell+spacing) − one spacing; with 3 columns of 100 and
			// spacing 10 that gives padding+320.
			SetLayoutInputForAxis(padding.horizontal + (cellSize.x + spacing.x) * columns - spacing.x, 0);
			// The vertical input must be set before placement, so GetTotalSize reads fresh values
			// when resizing.
			CalculateLayoutInputVertical();
			SetLayoutHorizontal();
			SetLayoutVertical();
			if (m_resizeContainer)
			{
				if (m_Constraint == GridLayoutGroup.Constraint.FixedColumnCount)
				{
					rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GetTotalSize(1));
				}
				else if (m_Constraint == GridLayoutGroup.Constraint.FixedRowCount)
				{
					rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GetTotalSize(0));
				}
			}
		}

		public override void CalculateLayoutInputVertical()
		{
			int rows = 0;
			if (m_Constraint == GridLayoutGroup.Constraint.FixedColumnCount)
			{
				// 5 children with 2 columns give ceil(2.5 − 0.001) = 3 rows.
				rows = Mathf.CeilToInt((float)rectChildren.Count / m_ConstraintCount - 0.001f);
			}
			else if (m_Constraint == GridLayoutGroup.Constraint.FixedRowCount)
			{
				rows = m_ConstraintCount;
			}
			else
			{
				float x = rectTransform.rect.size.x;
				// The +spacing allows for no gap after the last cell. Max(1) keeps at least one
				// column even when the width is too small.
				int cellsPerRow = Mathf.Max(1, Mathf.FloorToInt((x - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
				rows = Mathf.CeilToInt((float)rectChildren.Count / cellsPerRow);
			}
			float totalHeight = padding.vertical + (cellSize.y + spacing.y) * rows - spacing.y;
			SetLayoutInputForAxis(totalHeight, 1);
		}

		public override void SetLayoutHorizontal()
		{
			SetCellsAlongAxis(0);
		}

		public override void SetLayoutVertical()
		{
			SetCellsAlongAxis(1);
		}

		private void SetCellsAlongAxis(int axis)
		{
			// Horizontal pass: only the anchors go to the top-left and the size is set; positions
			// come in the vertical pass.
			if (axis == 0)
			{
				for (int i = 0; i < rectChildren.Count; i++)
				{
					RectTransform child = rectChildren[i];
					if (!(child == null))
					{
						child.anchorMin = Vector2.up;
						child.anchorMax = Vector2.up;
						child.sizeDelta = cellSize;
					}
				}
				return;
			}
			float width = rectTransform.rect.size.x;
			float height = rectTransform.rect.size.y;
			int cellCountX = 1;
			int cellCountY = 1;
			if (m_Constraint == GridLayoutGroup.Constraint.FixedColumnCount)
			{
				cellCountX = m_ConstraintCount;
				cellCountY = Mathf.CeilToInt((float)rectChildren.Count / cellCountX - 0.001f);
			}
			else if (m_Constraint == GridLayoutGroup.Constraint.FixedRowCount)
			{
				cellCountY = m_ConstraintCount;
				cellCountX = Mathf.CeilToInt((float)rectChildren.Count / cellCountY - 0.001f);
			}
			else
			{
				// A cell step of zero or less makes the count unbounded, which also avoids
				// dividing by zero.
				cellCountX = ((!(cellSize.x + spacing.x <= 0f)) ? Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x))) : int.MaxValue);
				cellCountY = ((!(cellSize.y + spacing.y <= 0f)) ? Mathf.Max(1, Mathf.FloorToInt((height - padding.vertical + spacing.y + 0.001f) / (cellSize.y + spacing.y))) : int.MaxValue);
			}
			// The Corner enum is read as bits: value%2 = right side, value/2 = bottom side.
			int cornerX = (int)startCorner % 2;
			int cornerY = (int)startCorner / 2;
			int cellsPerMainAxis;
			int actualCellCountX;
			int actualCellCountY;
			if (startAxis == GridLayoutGroup.Axis.Horizontal)
			{
				cellsPerMainAxis = cellCountX;
				// The clamps cap the used rows and columns to the children present, so alignment
				// centres only occupied cells. With no children the upper bound drops below 1.
				actualCellCountX = Mathf.Clamp(cellCountX, 1, rectChildren.Count);
				actualCellCountY = Mathf.Clamp(cellCountY, 1, Mathf.CeilToInt((float)rectChildren.Count / cellsPerMainAxis));
			}
			else
			{
				cellsPerMainAxis = cellCountY;
				actualCellCountY = Mathf.Clamp(cellCountY, 1, rectChildren.Count);
				actualCellCountX = Mathf.Clamp(cellCountX, 1, Mathf.CeilToInt((float)rectChildren.Count / cellsPerMainAxis));
			}
			Vector2 requiredSpace = new Vector2(actualCellCountX * cellSize.x + (actualCellCountX - 1) * spacing.x, actualCellCountY * cellSize.y + (actualCellCountY - 1) * spacing.y);
			Vector2 startOffset = new Vector2(GetStartOffset(0, requiredSpace.x), GetStartOffset(1, requiredSpace.y));
			for (int i = 0; i < rectChildren.Count; i++)
			{
				int positionX;
				int positionY;
				if (startAxis == GridLayoutGroup.Axis.Horizontal)
				{
					positionX = i % cellsPerMainAxis;
					positionY = i / cellsPerMainAxis;
				}
				else
				{
					positionX = i / cellsPerMainAxis;
					positionY = i % cellsPerMainAxis;
				}
				if (cornerX == 1)
				{
					// Counting is mirrored for right or bottom start corners, so the first child
					// sits in that corner.
					positionX = actualCellCountX - 1 - positionX;
				}
				if (cornerY == 1)
				{
					positionY = actualCellCountY - 1 - positionY;
				}
				SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * positionX, cellSize[0]);
				SetChildAlongAxis(rectChildren[i], 1, startOffset.y + (cellSize[1] + spacing[1]) * positionY, cellSize[1]);
			}
		}
	}
}
