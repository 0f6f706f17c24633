/*
 * Serializable data for a check response: request and gift counts, a timestamp, and payment
 * records. Each record holds a status, an id, flags and product/quantity items.
 */
using System;

[Serializable]
public class CheckResponce : BaseServerResponce
{
	public CheckData data;

	[Serializable]
	public class PaymentsData
	{
		public string status;
		public string id;
		public bool isNewPayment;
		public int test;
		public PaymentItem[] items;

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
