/*
 * Queues purchase results and shows them one at a time. Each ShowTransactionResult enqueues a pack
 * and opens the window only when that pack is the only entry. OpenWindow renders the pack at the
 * front without removing it. CloseWindow sends the flight elements, dequeues that pack and
 * schedules the next one for when the window has completely closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Products;
using TMPro;
using UnityEngine.UI;
using ControlledLayout;

public class UIThanksForPurchasePopup : UIPopupWindow
{
	[Header ("UIThanksForPurchasePopup")]
	public UIControlledLayout     _rewardsLayourGroup;
	public string           rewardPrefabNameTemplate = "{0}";
	
	
	private Queue<ProductsPack> rewardsList    = new Queue<ProductsPack>();
	private List<UIFlightElement> _flightElements = new List<UIFlightElement>();

	public void ShowTransactionResult(ProductsPack iapProduct)
	{
		rewardsList.Enqueue( iapProduct );
		// A count of 1 means nothing was showing; later packs wait in the queue until TryShowNext
		// opens them.
		if ( rewardsList.Count == 1 )
		{
			OpenWindow();
		}
	}

	public void ShowTransactionResult(IAPProduct iapProduct)
	{
		ShowTransactionResult( iapProduct.ProductsPack );
	}

	private void TryShowNext()
	{
		if ( rewardsList.Count > 0 )
		{
			// The next pack opens only after IsWindowCompletelyClosed returns true, so the current
			// window is fully closed first.
			InvokeHelper.Invoke( OpenWindowInQueue, new WaitUntil( IsWindowCompletelyClosed ) );
		}
	}
	
	public override void OpenWindow()
	{
		base.OpenWindow();
		
		ProductsPack iapProduct = rewardsList.Peek();
		UpdateRewardsElements(iapProduct);
	}

	private void UpdateRewardsElements(ProductsPack rewardsList)
	{
		if (_rewardsLayourGroup != null)
		{
			
			// The flight element list and the layout are cleared for each pack, so only the items
			// of the pack being shown remain.
			_flightElements.Clear();
			_rewardsLayourGroup.Clear();

			foreach ( var product in rewardsList.Products )
			{
				var productPrefabName = string.Format(rewardPrefabNameTemplate, product.Source.ProductName);
				var productObject = RewardsList.InstantiatePrefab(product, productPrefabName, _rewardsLayourGroup.transform);
				if (productObject != null)
				{
					UIFlightElement flightElement = productObject.GetComponent<UIFlightElement>();
					if ( flightElement )
					{
						_flightElements.Add(flightElement);
					}
					
					var tranf = productObject.transform as RectTransform;
					_rewardsLayourGroup.AddChild( tranf );
				}
				
				
			}

			// If no item could be created, the window closes and hides at once; CloseWindow
			// dequeues this pack and moves on to the next one.
			if ( _rewardsLayourGroup.Count() == 0 )
			{
				CloseWindow();
				HideWindowImmediately();
			}

			_rewardsLayourGroup.CalculateLayout();
			_rewardsLayourGroup.CalculateLayout();
		}
	}

	
	public override void CloseWindow()
	{
		// Flight elements are sent before the pack is dequeued and the window closes.
		SendElements();
		
		// Each close removes exactly the pack that OpenWindow peeked at the front of the queue.
		rewardsList.Dequeue();
		base.CloseWindow();
		
		TryShowNext();
	}

	public void SendElements()
	{
		foreach ( var element in _flightElements )
		{
			element.Send(null);
		}
	}
}
