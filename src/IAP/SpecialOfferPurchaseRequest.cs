/*
 * POST request to the game server's offer event path, carrying a SpecialOfferPurchaseRequestData
 * payload.
 */
using System;

namespace IAP
{
	[Serializable]
	public class SpecialOfferPurchaseRequest : GameServerPostRequest<SpecialOfferPurchaseRequestData, BaseServerResponse>
	{
		public SpecialOfferPurchaseRequest()
		{
			this.path = "offers_v3.event";
		}
	}
}
