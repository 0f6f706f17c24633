/*
 * Builds shop pages and dots from pooled templates, one page per pageSize items, and hands the
 * items to the container.
 */
using Shop;
using UnityEngine;
using UnityEngine.UI;


public class UIScrollRectShop : UIScrollRect
{
	private ObjectsPool<RectTransform> pagesPool;
	private ObjectsPool<UIScrollRectPageDot> dotsPool;

	public UIShopItemContainer container;
	public UIScrollRectPageDot templateDot;
	public Transform layout;
	public Transform dotHolder;
	public Canvas canvas;
	public int pageSize = 3;

	public override void Init()
	{
		pagesPool = new ObjectsPool<RectTransform>(emptyPage, content);
		dotsPool = new ObjectsPool<UIScrollRectPageDot>(templateDot, dotHolder);
		container.pageSize = pageSize;		
	}

	public void CreateContainers(System.Collections.Generic.List<ShopItem> items)
	{
		ClearContainers();
		SetCurrentImmediately(0);

		// Rounds up: 7 items at pageSize 3 give 3 pages.
		int pagesCount = Mathf.CeilToInt((float)items.Count / pageSize);
		size = pagesCount;
		for (int i = 0; i < pagesCount; i++)
		{
			RectTransform page = pagesPool.Pop();
			page.gameObject.SetActive(true);
			pages.Add(page);

			if (pagesCount > 1)
			{
				UIScrollRectPageDot dot = dotsPool.Pop();
				// A per-iteration copy, so each dot's click jumps to its own page.
				int setCurrentValue = i;
				dot.button.onClick.AddListener(() => 
				{
					SetCurrent(setCurrentValue);
				});

				dot.gameObject.SetActive(true);
				dots.Add(dot);
			}
		}
		container.UpdateContainer(items);
	}

	public void ClearContainers()
	{
		// Pooled objects are deactivated and pushed back before both lists are cleared.
		for (int i = pages.Count - 1; i >= 0; i--)
		{
			pages[i].gameObject.SetActive(false);
			pagesPool.Push(pages[i]);
		}

		for (int i = dots.Count - 1; i >= 0; i--)
		{
			UIScrollRectPageDot dot = dots[i];
			dot.gameObject.SetActive(false);
			dotsPool.Push(dot);
		}

		pages.Clear();
		dots.Clear();

	}
}
