/*
 * Wraps the grid's children around as the grid is scrolled. After the base grid places the cells,
 * SetOffset moves every child by the change in offset and shifts any child past half the
 * container's size on startAxis by that full size to the other side. It then raises
 * onCurrentChange with the index the offset points at. CalculateLayout must run first to fill
 * count, axis, size and elementSize, and SetOffset reruns it while the layout is dirty.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ControlledLayout
{
	public class UIControlledGridInfinity : UIControlledGrid
	{
		[Serializable]
		public class OnCurrentChange : UnityEvent<int>
		{
		}

		private Vector2 prev_offset;

		private int count;

		private int axis;

		private float size;

		private float elementSize;

		private Vector2 sizeVector;

		private int current;

		public OnCurrentChange onCurrentChange;

		public override void CalculateLayout()
		{
			base.CalculateLayout();
			count = rectChildren.Count;
			axis = (int)startAxis;
			size = ((axis == 0) ? rectTransform.rect.width : rectTransform.rect.height);
			sizeVector = Vector2.zero;
			sizeVector[axis] = size;
			elementSize = cellSize[axis] + spacing[axis];
			// Resetting prev_offset and then passing that same zero offset gives a zero delta, so
			// children are only wrapped into range and the current index is recomputed.
			prev_offset = Vector2.zero;
			SetOffset(prev_offset);
		}

		public void SetOffset(Vector2 offset)
		{
			if (Dirty)
			{
				CalculateLayout();
			}
			Vector2 delta = offset - prev_offset;
			prev_offset = offset;
			for (int i = 0; i < count; i++)
			{
				rectChildren[i].anchoredPosition += delta;
				Vector2 anchoredPosition = rectChildren[i].anchoredPosition;
				// With a size of 600, a child at 350 is moved to -250, and a child at -320 is
				// moved to 280.
				if (anchoredPosition[axis] > size / 2f)
				{
					rectChildren[i].anchoredPosition -= sizeVector;
				}
				else if (rectChildren[i].anchoredPosition[axis] < (0f - size) / 2f)
				{
					rectChildren[i].anchoredPosition += sizeVector;
				}
			}
			SetCurrent(offset);
		}

		private void SetCurrent(Vector2 offset)
		{
			// Example: with cellSize 100 and spacing 10 on the axis, elementSize is 110, so an
			// offset of -220 gives index 2 and an offset of 110 gives -1.
			int index = Mathf.RoundToInt((0f - offset[axis]) / elementSize);
			if (index != current)
			{
				current = index;
				// The listener gets the index wrapped into 0..count−1. If count is 0 the index is
				// passed on unwrapped.
				int wrapped = index;
				while (count > 0 && wrapped >= count)
				{
					wrapped -= count;
				}
				while (count > 0 && wrapped < 0)
				{
					wrapped += count;
				}
				onCurrentChange.Invoke(wrapped);
			}
		}
	}
}
