/*
 * Pointer-driven scroller that moves nothing itself: it tracks a virtual position and reports it
 * through m_OnValueChanged. During a left-button drag, the position is the start position plus the
 * cursor offset in viewport local space. LateUpdate estimates velocity while dragging and, after
 * release, decays it exponentially until each axis falls below 1. Disabled axes are reported as
 * zero. It uses unscaled time, so inertia keeps running when time scale is zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
	/// <summary>
	/// Move to any direction within a scrollable area.
	/// </summary>
	[SelectionBase]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(RectTransform))]
	public class InfinityScroll : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IInitializePotentialDragHandler
	{
		//Direction to scroll
		public bool horizontal = false;
		public bool vertical = false;

		[SerializeField]
		private RectTransform m_Viewport;

		private RectTransform m_ViewRect;
		// The offset from handle position to mouse down position
		private Vector2 m_PointerStartLocalCursor = Vector2.zero;
		/// <summary>
		/// The virtual position captured when a drag begins; drag offsets are added to it.
		/// </summary>
		protected Vector2 m_ContentStartPosition = Vector2.zero;

		// The offset from current position
		protected Vector2 m_offset = Vector2.zero;
		// The current position
		protected Vector2 m_position = Vector2.zero;
		// The previous position
		protected Vector2 m_PrevPosition = Vector2.zero;

		// The velocity of the scroll
		protected Vector2 m_Velocity;

		/// <summary>
		/// Set true in OnBeginDrag and false in OnEndDrag; LateUpdate switches between measuring
		/// velocity and applying inertia on this flag.
		/// </summary>
		protected bool m_Dragging = false;

		/// <summary>
		/// Share of velocity kept after one second: at 0.135, 1000 units/s decays to 135 after a
		/// second of inertia.
		/// </summary>
		[SerializeField]
		protected float m_DecelerationRate = 0.135f;

		/// <summary>
		/// Receives every position change; subscribers move the actual content.
		/// </summary>
		[SerializeField]
		protected ScrollRect.ScrollRectEvent m_OnValueChanged = new ScrollRect.ScrollRectEvent();

		/// <summary>
		/// Falls back to this object's own RectTransform when no viewport is assigned, and caches
		/// the result after the first access.
		/// </summary>
		protected RectTransform viewRect
		{
			get
			{
				if (m_ViewRect == null)
				{
					m_ViewRect = m_Viewport;
				}
				if (m_ViewRect == null)
				{
					m_ViewRect = (RectTransform)transform;
				}
				return m_ViewRect;
			}
		}
		public virtual void OnBeginDrag (PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			m_PointerStartLocalCursor = Vector2.zero;
			// The press point is stored in viewport local space so each OnDrag can measure the
			// cursor offset from it.
			RectTransformUtility.ScreenPointToLocalPointInRectangle (viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
			m_ContentStartPosition = m_position;

			m_Dragging = true;
		}

		public void OnDrag (PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			Vector2 localCursor;
			// A pointer that cannot be mapped into the viewport plane skips this drag event and
			// leaves the position where it was.
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle (viewRect, eventData.position, eventData.pressEventCamera, out localCursor))
				return;

			m_offset = localCursor - m_PointerStartLocalCursor;

			m_position = m_ContentStartPosition + m_offset;

			SetContentAnchoredPosition(m_position);
		}

		public void OnEndDrag (PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			m_Dragging = false;
		}

		public virtual void OnInitializePotentialDrag (PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			// A press stops any inertia, and saving the current position gives the velocity
			// estimate a fresh baseline.
			m_Velocity = Vector2.zero;

			UpdatePrevData();
		}

		protected virtual void LateUpdate ()
		{
			float deltaTime = Time.unscaledDeltaTime;
			if (!m_Dragging && m_Velocity != Vector2.zero)
			{
				for (int i = 0; i < 2; i++)
				{
					// Scaling by rate to the power of deltaTime keeps the decay independent of
					// frame rate.
					m_Velocity[i] *= Mathf.Pow(m_DecelerationRate, deltaTime);
					if (Mathf.Abs(m_Velocity[i]) < 1)
						m_Velocity[i] = 0;
					m_position[i] += m_Velocity[i] * deltaTime;
				}

				SetContentAnchoredPosition(m_position);
				UpdatePrevData();
			}
			if (m_Dragging)
			{
				// Velocity is this frame's movement divided by time, blended in at deltaTime*10
				// (about 0.17 at 60 fps) to smooth out jitter.
				Vector3 newVelocity = (m_position - m_PrevPosition) / deltaTime;
				m_Velocity = Vector3.Lerp(m_Velocity, newVelocity, deltaTime * 10);
				UpdatePrevData();
			}
		}

		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			// Nothing is reported while the position equals the one saved by the last
			// UpdatePrevData.
			if (position != m_PrevPosition)
			{
				if (horizontal == false)
				{
					// Only the reported copy is zeroed; the Vector2 is passed by value, so
					// m_position keeps its value on a disabled axis.
					position[0] = 0;
				}
				if (vertical == false)
				{
					position[1] = 0;
				}

				m_OnValueChanged.Invoke(position);
			}
		}


		protected void UpdatePrevData ()
		{
			m_PrevPosition = m_position;
		}

		protected void OnDisable ()
		{
			// Velocity is cleared so inertia does not resume when the component is enabled again.
			m_Velocity = Vector2.zero;
		}
	}
}
