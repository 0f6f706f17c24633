/*
 * Base for layouts that run only when called, not from Unity's layout rebuild. It keeps its own
 * list of child RectTransforms and a dirty flag that the add, remove and clear methods set. It
 * also has helpers that place children by insets from the parent's left and top edges. Subclasses
 * override CalculateLayout and call the base to clear the flag, and a dirty layout is recalculated
 * when the component is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ControlledLayout
{
	public class UIControlledLayout : MonoBehaviour
	{
		public List<RectTransform> rectChildren;

		public RectOffset padding = new RectOffset();

		public TextAnchor childAlignment;

		/// <summary>
		/// Per-axis total size stored by SetLayoutInputForAxis and read by GetTotalSize; index 0 is
		/// horizontal and 1 is vertical.
		/// </summary>
		private Vector2 m_TotalSize = Vector2.zero;

		private bool m_dirty;

		[NonSerialized]
		private RectTransform m_Rect;

		public bool Dirty
		{
			get
			{
				return m_dirty;
			}
		}

		protected RectTransform rectTransform
		{
			get
			{
				if (m_Rect == null)
				{
					m_Rect = base.transform as RectTransform;
				}
				return m_Rect;
			}
		}

		public virtual void CalculateLayoutInputVertical()
		{
		}

		public virtual void SetLayoutHorizontal()
		{
		}

		public virtual void SetLayoutVertical()
		{
		}

		public virtual void CalculateLayout()
		{
			m_dirty = false;
		}

		protected float GetTotalSize(int axis)
		{
			return m_TotalSize[axis];
		}

		protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
		{
			// Example: width 500, children needing 300 and left and right padding of 10 give 320
			// required and 180 surplus; centred alignment of 0.5 returns 10 + 90 = 100.
			float requiredSpace = requiredSpaceWithoutPadding + ((axis != 0) ? padding.vertical : padding.horizontal);
			float surplusSpace = rectTransform.rect.size[axis] - requiredSpace;
			float alignmentOnAxis = GetAlignmentOnAxis(axis);
			return (float)((axis != 0) ? padding.top : ((float)padding.left)) + surplusSpace * alignmentOnAxis;
		}

		protected float GetAlignmentOnAxis(int axis)
		{
			if (axis == 0)
			{
				// TextAnchor runs upper-left to lower-right in rows of three, so the remainder by
				// 3 gives the column (0, 0.5 or 1) and the quotient gives the row; MiddleRight (5)
				// yields 1 horizontally and 0.5 vertically.
				return (int)childAlignment % 3 * 0.5f;
			}
			return (int)childAlignment / 3 * 0.5f;
		}

		protected void SetLayoutInputForAxis(float total, int axis)
		{
			m_TotalSize[axis] = total;
		}

		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
		{
			if (!(rect == null))
			{
				// Axis 1 is measured down from the top edge and axis 0 from the left, keeping the
				// child's current sizeDelta on that axis.
				rect.SetInsetAndSizeFromParentEdge((axis != 0) ? RectTransform.Edge.Top : RectTransform.Edge.Left, pos, rect.sizeDelta[axis]);
			}
		}

		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
		{
			if (!(rect == null))
			{
				rect.SetInsetAndSizeFromParentEdge((axis != 0) ? RectTransform.Edge.Top : RectTransform.Edge.Left, pos, size);
			}
		}

		public virtual void AddChild(RectTransform child)
		{
			rectChildren.Add(child);
			SetDirty();
		}

		public virtual void AddChilds(List<RectTransform> childs)
		{
			rectChildren.AddRange(childs);
			SetDirty();
		}

		public virtual void RemoveChild(RectTransform child)
		{
			rectChildren.Remove(child);
			SetDirty();
		}

		public virtual void RemoveChilds(List<RectTransform> childs)
		{
			// Removes every entry that appears anywhere in the given list.
			rectChildren.RemoveAll(childs.Contains);
			SetDirty();
		}

		public void GetChilds()
		{
			// Rebuilds the list from direct children that are active themselves and not marked to
			// ignore layout; it does not set the dirty flag, so the context menu runs
			// CalculateLayout right after.
			rectChildren.Clear();
			for (int i = 0; i < base.transform.childCount; i++)
			{
				RectTransform child = base.transform.GetChild(i) as RectTransform;
				if (!(child == null) && child.gameObject.activeSelf)
				{
					ILayoutIgnorer component = child.GetComponent<ILayoutIgnorer>();
					if (component == null || !component.ignoreLayout)
					{
						rectChildren.Add(child);
					}
				}
			}
		}

		public int Count()
		{
			return rectChildren.Count;
		}

		public void SetDirty()
		{
			m_dirty = true;
		}

		public void Clear()
		{
			SetDirty();
			rectChildren.Clear();
		}

		public void ClearAndDestroyChilds()
		{
			foreach (RectTransform rectChild in rectChildren)
			{
				// Destroy takes effect at the end of the frame, while the list is cleared at once.
				UnityEngine.Object.Destroy(rectChild.gameObject);
			}
			Clear();
		}

		private void OnEnable()
		{
			if (m_dirty)
			{
				CalculateLayout();
			}
		}

		[ContextMenu("Calculate Layout")]
		private void CalculateLayoutContextMenu()
		{
			CalculateLayout();
		}

		[ContextMenu("Set All Childs")]
		private void SetAllChildsContextMenu()
		{
			GetChilds();
			CalculateLayout();
		}
	}
}
