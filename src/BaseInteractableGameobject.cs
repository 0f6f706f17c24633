/*
 * Base class for pointer-driven objects that turns EventSystem callbacks into two higher-level
 * events: a click and a held press. A click reaches OnClick only when the pointer was not dragged
 * and was released within maxClickDuration of the last pointer down. When handlePressEvent is set,
 * pointer down starts a coroutine that calls OnPress every frame with the time held. This
 * continues until pointer up or until maxPressDuration passes, and in either case one OnBreakPress
 * follows. While more than one finger touches, presses are not started and not reported.
 * Subclasses override OnClick, OnPress and OnBreakPress, and implement EnableInteract and
 * DisableInteract.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BaseInteractableGameobject : MonoBehaviour, IPointerEventsHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IEventSystemHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
		if (eventData.dragging)
		{
			return;
		}
		// Example: a pointer down at 3.0 s and a click at 3.4 s give 0.4, which is under the
		// default 0.5, so OnClick runs.
		float pressDuration = Time.time - this._lastPointerDownTime;
		if (pressDuration < this.maxClickDuration)
		{
			this.OnClick(eventData);
		}
	}

	public virtual void OnClick(PointerEventData eventData)
	{
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
	}

	public void OnDrag(PointerEventData eventData)
	{
	}

	public void OnEndDrag(PointerEventData eventData)
	{
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// A second finger neither restarts the click timer nor starts a press.
		if (this.IsMultiTouch())
		{
			return;
		}
		this._lastPointerDownTime = Time.time;
		if (this.handlePressEvent)
		{
			this.StartPress(eventData);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// This only stops a press that is still running. After the coroutine has ended by itself,
		// pointer up adds no second OnBreakPress.
		if (this.handlePressEvent)
		{
			this.BreakPress();
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
	}

	public void OnPointerExit(PointerEventData eventData)
	{
	}

	public void OnPointerPress(PointerEventData eventData)
	{
		if (this.IsMultiTouch())
		{
			return;
		}
		// The duration is measured from StartPress, not from the last pointer down.
		this.OnPress(eventData, Time.time - this._pressStartTime);
	}

	public virtual void OnPress(PointerEventData eventData, float pressDuration)
	{
	}

	public virtual void OnBreakPress(PointerEventData eventData)
	{
	}

	private void StartPress(PointerEventData eventData)
	{
		this._pressPointerData = eventData;
		this._pressStartTime = Time.time;
		this._pressCoroutine = this.OnPress();
		base.StartCoroutine(this._pressCoroutine);
	}

	private void BreakPress()
	{
		if (this._pressCoroutine != null)
		{
			base.StopCoroutine(this._pressCoroutine);
			// Clearing the field makes any later BreakPress a no-op for this press.
			this._pressCoroutine = null;
			this.OnBreakPress(this._pressPointerData);
		}
	}

	private IEnumerator OnPress()
	{
		// Example: a press started at 10 s with maxPressDuration 2 gets an OnPress call each frame
		// until 12 s, then one final call, then OnBreakPress.
		while (Time.time < this._pressStartTime + this.maxPressDuration)
		{
			yield return null;
			this.OnPointerPress(this._pressPointerData);
		}
		this.OnPointerPress(this._pressPointerData);
		this._pressCoroutine = null;
		this.OnBreakPress(this._pressPointerData);
		yield break;
	}

	public abstract void EnableInteract();

	public abstract void DisableInteract();

	private bool IsMultiTouch()
	{
		return Input.touchCount > 1;
	}

	public bool handlePressEvent;

	public float maxClickDuration = 0.5f;

	public float maxPressDuration = 2f;

	private float _lastPointerDownTime;

	private float _pressStartTime;

	private PointerEventData _pressPointerData;

	private IEnumerator _pressCoroutine;
}
