/*
 * Adds per-axis snapping to multiples of size on top of the base drag-and-inertia scroller. Each
 * LateUpdate first runs CalculateOffset: when not dragging, the axis is slower than
 * maxScrollVelocity and its position is off a multiple, it picks a snap target and raises
 * forceMove for that axis. Axes with forceMove are driven by SmoothDamp toward the target instead
 * of free deceleration. Any new press or drag clears forceMove so the user takes over.
 * MovePositions and SetPosition work in item counts, where a positive count moves the content
 * negatively.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InfinityScrollSnap : InfinityScroll
{
    [SerializeField]
	private Vector2 size;

	private Vector2 targetPosition;

	[SerializeField]
	private float m_Elasticity = 0.1f;

    public float minVelocityForNext = 5f;
	public float maxScrollVelocity = 50f;

	/// <summary>
	/// Per-axis snap flags: index 0 is x and index 1 is y, matching targetPosition and the base
	/// position vectors.
	/// </summary>
	private bool[] forceMove = new bool[2];

	protected override void LateUpdate ()
	{
		float deltaTime = Time.unscaledDeltaTime;
		CalculateOffset ();

		if (!m_Dragging)
		{
			// Unlike the base class, this loop also runs at zero velocity while a snap is pending,
			// so a resting, misaligned scroll still moves.
			if (m_Velocity != Vector2.zero || forceMove[0] || forceMove[1])
			{
				for (int i = 0; i < 2; i++)
				{
					if (forceMove[i])
					{
						float v = m_Velocity[i];
						m_position[i] = Mathf.SmoothDamp(
							m_position[i],
							targetPosition[i],
							ref v, m_Elasticity,
							Mathf.Infinity, deltaTime);

						// The snap ends once SmoothDamp's speed drops below 1. If the position is
						// still off a multiple, the next CalculateOffset picks a target again.
						if(Mathf.Abs(v) < 1)
						{
							v = 0;
							forceMove[i] = false;
						}

						m_Velocity[i] = v;
					}
		            else
		            {
						m_Velocity[i] *= Mathf.Pow(m_DecelerationRate, deltaTime);
			            if (Mathf.Abs(m_Velocity[i]) < 1)
			                m_Velocity[i] = 0;
			            m_position[i] += m_Velocity[i] * deltaTime;
		            }
				}

				SetContentAnchoredPosition(m_position);
				UpdatePrevData();
			}
		}
		if (m_Dragging)
		{
			Vector3 newVelocity = (m_position - m_PrevPosition) / deltaTime;
			m_Velocity = Vector3.Lerp(m_Velocity, newVelocity, deltaTime * 10);
			UpdatePrevData();
		}
	}

	private void CalculateOffset()
	{
		if (m_Dragging)
		{ 
			return;
		}

		for (int i = 0; i < 2; i++)
		{
			if (size[i] != 0 && !forceMove[i] // Need to set
                && Mathf.Abs(m_Velocity[i]) < maxScrollVelocity // Scrolling is finished
                && Mathf.Abs(m_position[i] % size[i]) > Mathf.Epsilon) // Item is not located at the center
			{
				// Example with size 200 and position -450: step is -2.25. Below minVelocityForNext
				// it rounds to -2 (target -400). Faster positive motion takes the ceiling, also
				// -400, and faster negative motion takes the floor, -3 (target -600).
				float step = m_position[i] / size[i];
				float round = 0f;

			    if (Mathf.Abs(m_Velocity[i]) < minVelocityForNext)
                {
                    round = Mathf.Round(step);
                }                    
			    else if (m_Velocity[i] > 0f)
			    {
			        round = Mathf.Ceil(step);
			    }
			    else
			    {
			        round = Mathf.Floor(step);
			    }

			    targetPosition[i] = round * size[i];
			    forceMove[i] = true;
			}
		}
	}

	public override void OnInitializePotentialDrag (PointerEventData eventData)
	{
		base.OnInitializePotentialDrag(eventData);

		if (eventData.button != PointerEventData.InputButton.Left)
			return;

		for (int i = 0; i < 2; i++)
		{
			forceMove[i] = false;
		}
	}

	public override void OnBeginDrag (PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);

		if (eventData.button != PointerEventData.InputButton.Left)
			return;

		for (int i = 0; i < 2; i++)
		{
			forceMove[i] = false;
		}
	}

	public void MovePositions(int count)
	{
		if (horizontal)
		{
			// Steps are counted from the last snap target rather than the live position, so
			// repeated calls accumulate: count 2 with size 200 lowers the target by 400.
			targetPosition[0] -= count * size[0];
			forceMove[0] = true;
		}

		if (vertical)
		{
			targetPosition[1] -= count * size[1];
			forceMove[1] = true;
		}
	}

	public void SetPosition(int pos)
	{
		if (horizontal)
		{
			// Jumps at once with no easing. The snap target and forceMove are left as they were,
			// so a later MovePositions still counts from the old target.
			m_position[0] = -pos * size[0];
		}

		if (vertical)
		{
			m_position[1] = -pos * size[1];
		}
        
		SetContentAnchoredPosition(m_position);
	}
}
