/*
 * App Store variant of the mobile store payment flow. Receipts are parsed to pull out their
 * Payload. Promoted purchases cached by the promoted-IAP listener go through the same queue. Each
 * gets a deposit record, is enqueued as a pending item and triggers validation. It is then
 * reported pending to the IAP controller when it has a transaction ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class AppStorePaymentSystem : MobileStorePaymentSystem
{
	protected override string GetPayload(string receiptString)
	{
		AppStoreReceipt appStoreReceipt = null;
		try
		{
			appStoreReceipt = new AppStoreReceipt(receiptString);
		}
		catch (Exception ex)
		{
			Debug.LogError("TrackIOSPurchase parse receipt error: " + ex);
		}
		// A parse failure leaves the receipt null, so null is returned and ProcessPromotePurchase
		// drops the purchase as invalid.
		string result = ((appStoreReceipt != null) ? appStoreReceipt.Payload : null);
		return result;
	}

	protected override string GetPlatformName()
	{
		return "ios";
	}

	public override int GetPaymentMethodId()
	{
		return 10;
	}

	public void ProcessPromotedPurchases()
	{
		if (IAPPromotedInitializer.listener == null)
		{
			return;
		}
		List<Product> cachedPromotedIAPs = IAPPromotedInitializer.listener.cachedPromotedIAPs;
		for (int i = 0; i < cachedPromotedIAPs.Count; i++)
		{
			Product product = cachedPromotedIAPs[i];
			ProcessPromotePurchase(product);
		}
	}

	public void ProcessPromotePurchase(Product product)
	{
		if (product == null)
		{
			return;
		}
		string payload = GetPayload(product.receipt);
		if (payload == null)
		{
			Debug.LogErrorFormat("Purchase invalid. The client tries to deceive or something does wrong");
			return;
		}
		DepositDTO deposit = CreateDepositDTO(product, payload);
		_pendingItems.Enqueue(new IAPPendingItem
		{
			Product = product,
			Payload = payload,
			DepositData = deposit
		});
		ValidateNext();
		if (!string.IsNullOrEmpty(product.transactionID))
		{
			IAPProduct iapProduct = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);
			_iapController.OnProductPending(iapProduct, product.definition.id, product.transactionID);
		}
	}
}
