/*
 * Pages horizontally through tabs by dragging or by index. Drags accumulate a target offset in
 * delta, and on release that offset snaps to the current, next or previous page. SetCurrent and
 * the tab-navigation methods only change delta and current. Update eases content toward startPos.x
 * - delta each frame and fades the page dots on the way.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class UIScrollRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	public enum MovementType {Elastic, Clamped}

	[HideInInspector]
	public bool movement = false;
	[HideInInspector]
	public float floatValue = 0;
	public List<RectTransform> pages;
	[Tooltip("Number of tabs.")]
	protected int size = 0;
	public RectTransform content = null;
	public MovementType movementType = MovementType.Elastic;
	public RectTransform emptyPage = null;
	[Tooltip("Damp time while drag.")]
	public float dampTimeDrag = 0.1f;
	[Tooltip("Damp time after drop.")]
	public float dampTimeDrop = 0.5f;
	[Tooltip("Current tab indicator.")]
	public List<UIScrollRectPageDot> dots = new List<UIScrollRectPageDot>();
	/// <summary>
	/// Target scroll offset in canvas units; content aims for startPos.x minus this.
	/// </summary>
	protected float delta = 0.0f;
	protected float dampTime;
	protected Vector3 velocity = Vector3.zero;
	protected Vector3 startPos;
	[Range(0f, 1f)]
	public float magnitudeForNext = 0.1f;
	protected float tabWidth;
	protected float contentWidth;
	protected int current = 0;
	protected float widthRatio;

	void Start()
	{
		dampTime = dampTimeDrop;
		tabWidth = emptyPage.rect.width;
		startPos = content.anchoredPosition;
		// Ratio of the main controller's rect width to screen width, converting pointer pixels to
		// canvas units.
		widthRatio = MonoSingleton<UIMainController>.Instance.GetComponent<RectTransform>().rect.width/Screen.width;
		Init();
	}

	public virtual void Init()
	{
		size = 0;
		// Counts active children of this object's own transform, not of content or pages.
		foreach(Transform child in transform)
		{
			if(child.gameObject.activeInHierarchy){
				size++;
			}
		}
		SetCurrent(0);
		for(int i=0; i<dots.Count; i++)
		{
			// Dots show only for existing tabs, and only when there is more than one tab.
			dots[i].SetActive(i<size && size>1);
		}
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		dampTime = dampTimeDrag;
	}
	
	public virtual void OnDrag(PointerEventData eventData)
	{
		// Dragging left gives a negative eventData.delta.x, so delta grows and later tabs scroll
		// in.
		delta -= eventData.delta.x*widthRatio;
		if(movementType == MovementType.Clamped) delta = Mathf.Clamp(delta, 0, tabWidth*(size-1));
	}
	
	public virtual void OnEndDrag(PointerEventData eventData)
	{
		dampTime = dampTimeDrop;
		// One step per drag at most: with tabWidth 500, magnitudeForNext 0.1 and current 1, delta
		// above 550 moves to 2, below 450 moves to 0, otherwise it snaps back to 500.
		if(delta > (current+magnitudeForNext)*tabWidth && current < size-1)
		{
			current++;
		}
		else if(delta < (current-magnitudeForNext)*tabWidth && current > 0)
		{
			current--;
		}
		SetCurrent(current);
	}

	public virtual void Update()
	{
		movement = !Mathf.Approximately(transform.position.x, tabWidth*current);
		if(movement)
		{
			// SmoothDamp carries its speed in velocity across frames; dampTime is the drag value
			// while dragging and the drop value after release.
			content.anchoredPosition = Vector3.SmoothDamp(content.anchoredPosition, new Vector2(startPos.x - delta, content.anchoredPosition.y), ref velocity, dampTime);
			floatValue = content.anchoredPosition.x/tabWidth;
			if (dots.Count != 0)
			{
				for (int i = 0; i < dots.Count; i++)
				{
					// With startPos.x at 0, content at -tabWidth gives floatValue -1, so dot 1
					// gets alpha 1 and dots 0 and 2 get 0.
					float alpha = 1 - Mathf.Abs(floatValue + i);
					dots[i].SetValue(alpha);
				}
			}
		}
	}

	public virtual void AddTab(Transform item, int pageNumber)
	{
		// Only indices 1 through pages.Count-3 are accepted; with five pages that is 1 and 2. An
		// already active page is left alone.
		if(pageNumber < pages.Count-2 && pageNumber > 0)
		{
			RectTransform page = pages[pageNumber];
			if(!page.gameObject.activeInHierarchy)
			{
				item.transform.SetParent(page);
				item.transform.localScale = Vector3.one;
				item.transform.localPosition = Vector3.zero;
				item.gameObject.SetActive(true);
				page.gameObject.SetActive(true);
				Init();
			}
		}
	}	

	public virtual void AddTab(Transform item)
	{
		// Uses the first page, among all but the last two, that has no active child; if none
		// qualifies, nothing changes.
		for(int i=0; i<pages.Count-2; i++)
		{
			RectTransform page = pages[i];

			int isActivePageNum = 0;
			foreach(Transform page_item in page)
			{
				if(page_item.gameObject.activeInHierarchy){
					isActivePageNum++;
				}
			}
			if(isActivePageNum == 0)
			{
				item.transform.SetParent(page);
				item.transform.localScale = Vector3.one;
				item.transform.localPosition = Vector3.zero;
				item.gameObject.SetActive(true);
				page.gameObject.SetActive(true);
				Init();
				return;
			}
		}
	}

	public virtual int GetSize()
	{
		return size;
	}

	public virtual void SetCurrent(int i)
	{		
		// Out-of-range indices are ignored; only the target is set, and Update animates there.
		if(i >=0 && i < size)
		{
			delta = i * tabWidth;
			current = i;
		}		
	}

	public virtual void SetCurrentImmediately(int i)
	{		
		if(i >=0 && i < size)
		{
			delta = i * tabWidth;
			current = i;
		}		
		// Runs even when i is out of range, snapping content to the existing target.
		content.anchoredPosition = new Vector2(startPos.x - delta, content.anchoredPosition.y);
	}
	
	public virtual void NextTab()
	{
		SetCurrent(current + 1);
	}
	
	public virtual void PreviousTab()
	{
		SetCurrent(current - 1);
	}
	
	public virtual void SetLast(bool immediately)
	{
		if(immediately)
		{
			SetCurrentImmediately(size-1);
		}
		else
		{
			SetCurrent(size-1);
		}
	}

	public virtual void SetSecondFromEnd(bool immediately)
	{
		if(immediately)
		{
			SetCurrentImmediately(size-2);
		}
		else
		{
			SetCurrent(size-2);
		}
	}
}
