/*
 * Android store payment system. It takes the payload from a Google receipt string, returning null
 * when parsing throws, and reports the platform "android" and method id 9.
 */
using System;
using UnityEngine;

public class GoogleSStorePaymentSystem : MobileStorePaymentSystem
{
	protected override string GetPayload(string receiptString)
	{
		GoogleReceipt receipt = null;
		try
		{
			receipt = new GoogleReceipt(receiptString);
		}
		catch (Exception e)
		{
			Debug.LogError("TrackIOSPurchase parse receipt error: " + e);
		}
		return receipt == null ? null : receipt.Payload;
	}

	protected override string GetPlatformName()
	{
		return "android";
	}

	public override int GetPaymentMethodId()
	{
		return 9;
	}
}
