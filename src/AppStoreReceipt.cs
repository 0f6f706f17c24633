/*
 * Parses a Unity IAP receipt JSON string and exposes its TransactionID and Payload fields. The
 * Store field is read only to be logged.
 */
using SimpleJSON;
using UnityEngine;

public class AppStoreReceipt
{
	public string Payload
	{
		get;
		private set;
	}

	public string TransactionId
	{
		get;
		private set;
	}

	public AppStoreReceipt(string receiptString)
	{
		JSONNode receipt = JSONNode.Parse(receiptString);
		string store = (string)receipt["Store"];
		Debug.Log("Store: " + store);
		TransactionId = (string)receipt["TransactionID"];
		Debug.Log("TransactionID: " + TransactionId);
		Payload = (string)receipt["Payload"];
		Debug.Log("Payload: " + Payload);
	}
}
