/*
 * Google Play variant of the mobile store payment flow, where the payload is the Payload field of
 * the parsed receipt.
 */
using System;
using UnityEngine;

public class GoogleStorePaymentSystem : MobileStorePaymentSystem
{
	protected override string GetPayload(string receiptString)
	{
		GoogleReceipt googleReceipt = null;
		try
		{
			googleReceipt = new GoogleReceipt(receiptString);
		}
		catch (Exception ex)
		{
			Debug.LogError("TrackIOSPurchase parse receipt error: " + ex);
		}
		// Null whenever the receipt could not be parsed.
		string result = ((googleReceipt != null) ? googleReceipt.Payload : null);
		return result;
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
