/*
 * Shape of the "state.check_v2" reply: pending request and gift counts, payment records with item
 * lists, and a ts value.
 */
using System;
using Assets.Scripts.Server;
using SimpleJSON;

[Serializable]
public class CheckResponse : BaseServerResponse
{
	public CheckData data;

	[Serializable]
	public class PaymentsData 
	{
		public string status;
		public string id;
		public PaymentItem[] items;
		public bool isNewPayment;
		public int test;
		
		[Serializable]
		public class PaymentItem
		{
			public string product; 
			public string quantity;		
		}
	}

	[Serializable]
	public class CheckData
	{
		public int requests;
		public int gifts;
		public PaymentsData[] payments;
		public long ts;
	}
}
