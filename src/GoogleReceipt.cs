/*
 * Parses a Google Play receipt in three layers. The outer layer is the Unity IAP receipt JSON, its
 * Payload is JSON holding json and signature, and that inner json holds the order ID.
 */
using SimpleJSON;
using UnityEngine;

public class GoogleReceipt
{
	public string Payload
	{
		get;
		private set;
	}

	public string JSON
	{
		get;
		private set;
	}

	public string Signature
	{
		get;
		private set;
	}

	public string TransactionId
	{
		get;
		private set;
	}

	public string OrderId
	{
		get;
		private set;
	}

	public GoogleReceipt(string receiptString)
	{
		JSONNode receipt = JSONNode.Parse(receiptString);
		string store = (string)receipt["Store"];
		Debug.Log("Store: " + store);
		TransactionId = (string)receipt["TransactionID"];
		Debug.Log("TransactionID: " + TransactionId);
		Payload = (string)receipt["Payload"];
		Debug.Log("Payload: " + Payload);
		JSONNode payload = JSONNode.Parse(Payload);
		JSON = (string)payload["json"];
		Debug.Log("JSON: " + JSON);
		Signature = (string)payload["signature"];
		Debug.Log("Signature: " + Signature);
		// Parses the same inner string that was stored in JSON, so any layer that is not valid
		// JSON stops construction here.
		JSONNode purchaseData = JSONNode.Parse((string)payload["json"]);
		OrderId = (string)purchaseData["orderId"];
		Debug.Log("OrderId: " + OrderId);
	}

	/// <summary>
	/// A purchase with no order ID is treated as a test purchase.
	/// </summary>
	public bool IsTestPurchase()
	{
		return string.IsNullOrEmpty(OrderId);
	}
}
