/*
 * Bank scroller that refreshes the bank's tabs on Init and fades a row of tab images by scroll
 * position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIScrollRectBank : UIScrollRect
{
	public UIOfferBankPopup bank;
    public Image[] tabs;
    public List<Image> activeTabs;
	private Color color = Color.white;

	public override void Init()
	{
		base.Init();
		bank.UpdateTabs();
	}

	public override void Update()
	{
		int videoOffset = 1;
		int infinityTabOffset = bank.packsContainer.Count() > 0 ? 1 : 0;
		int iteratorCount = size - infinityTabOffset - videoOffset;

		base.Update();
		if(movement)
        {
            for (int i = 0; i < activeTabs.Count; i++)
            {
				if (iteratorCount > 0)
				{
					// iteratorCount is size minus one, minus one more when packs exist; tab 0
					// stays opaque until the scroll passes page iteratorCount-1, and tab i peaks
					// at page i+iteratorCount-1.
					if (-floatValue < iteratorCount - 1 && i == 0)
					{
						color.a = 1;						
					}
					else
					{
						color.a = 1 - Mathf.Abs(floatValue + (i + iteratorCount - 1));
					}
				}
				else
				{
					color.a = 1 - Mathf.Abs(floatValue + i);
				}
				activeTabs[i].color = color;
            }
        }
	}
}
