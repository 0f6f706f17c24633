/*
 * Serializable payload naming an offer and an event, plus a numeric value.
 */
using System;

namespace IAP
{
	[Serializable]
	public class SpecialOfferPurchaseRequestData : JSONUtilityData
	{
		public string offerId;

		public string eventId;

		public float value;
	}
}
