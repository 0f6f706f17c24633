/*
 * Adds timed auto-advance, per-page extra objects and previous/next buttons to the page scroller.
 * Update counts timeNow down. Each time it drops below zero, it is reset to timer and, with
 * withAutoScroll on, the scroller advances one page unless stopScroll is set. A drag start or
 * manual tab step sets stopScroll, which halts auto-advance until the object is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIScrollRectObject : UIScrollRect
{	
	public List<GameObject> additionalObjects;
	public bool withAutoScroll = false;
	public float timer;

	public GameObject prevButton;
	public GameObject nextButton;

	protected float timeNow = 0;
	protected bool stopScroll = false;
	public override void Init()
	{
		base.Init();

		for(int i=0; i<additionalObjects.Count; i++)
		{
			if(additionalObjects[i] == null) {
				continue;
			}
			// Only the extra object matching the current page is shown, and none when there is a
			// single page.
			additionalObjects[i].SetActive(i == current && size>1);
		}
	}

	public override void Update()
	{
		if (timeNow < 0)
		{
			if (withAutoScroll)
			{
				OnTimerUpdate();
			}
			timeNow = timer;
		}
		else
		{
			timeNow -= Time.deltaTime;
		}

		// Repeats the base movement and dot logic, then also syncs extra objects and buttons while
		// moving.
		movement = !Mathf.Approximately(transform.position.x, tabWidth*current);
		if(movement)
		{
			content.anchoredPosition = Vector3.SmoothDamp(content.anchoredPosition, new Vector2(startPos.x - delta, content.anchoredPosition.y), ref velocity, dampTime);
			floatValue = content.anchoredPosition.x/tabWidth;
			if (dots.Count != 0)
			{
				for (int i = 0; i < dots.Count; i++)
				{
					float alpha = 1 - Mathf.Abs(floatValue + i);
					dots[i].SetValue(alpha);
				}
			}

			if(additionalObjects.Count!=0)
			{
				for(int i=0; i<additionalObjects.Count; i++)
				{
					if (additionalObjects[i] == null)
					{
						continue;
					}
					additionalObjects[i].SetActive(i == current && size>1);
				}
			}

			if (prevButton != null && nextButton)
			{
				// Button visibility treats the dot count as the page count, hiding previous on the
				// first page and next on the last.
				if(current == 0)
				{
					prevButton.SetActive(false);
					nextButton.SetActive(current != dots.Count - 1);
				}
				else if (current == dots.Count - 1)
				{
					nextButton.SetActive(false);
					prevButton.SetActive(true);
				}
				else
				{
					prevButton.SetActive(true);
					nextButton.SetActive(true);					
				}
			}
		}
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{				
		base.OnBeginDrag(eventData);
		stopScroll = true;			
	}

	public override void NextTab()
	{
		base.NextTab();	
		stopScroll = true;	
	}
	
	public override void PreviousTab()
	{
		base.PreviousTab();
		stopScroll = true;	
	}

	protected virtual void OnEnable()
	{
		if (withAutoScroll)
		{
			if (!stopScroll)
			{
				timeNow = timer;			
			}			
		}
	}

	protected virtual void OnDisable()
	{
		if (withAutoScroll)
		{
			stopScroll = false;
		}			
	}

	protected virtual void OnTimerUpdate()
	{
		if (!stopScroll)
		{
			// At the last page the index is out of range, so auto-advance stops there.
			SetCurrent(current + 1);
		}
	}
}
