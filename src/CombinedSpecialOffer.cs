/*
 * Special offer built from several mini-packs, which are read from the JSON "group" array. Its
 * availability depends on linked player segments, and it records the first active segment's id.
 * The offer counts as sold out when any or all mini-packs are sold out, chosen by "checkAny". Once
 * it is sold out, Use grants the offer's own pack, shows the thanks popup and reports each product
 * to analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IAP;
using Products;
using SimpleJSON;
using UnityEngine;

public class CombinedSpecialOffer : SpecialOffer, ICombinedSpecialOffer
{
	public ISpecialOffer[] Packs
	{
		get
		{
			return this.miniPacks;
		}
	}

	protected override void InitByJSON(JSONNode json)
	{
		base.InitByJSON(json);
		JSONArray asArray = json["group"].AsArray;
		this.miniPacks = new SpecialOfferMiniPack[asArray.Count];
		for (int i = 0; i < asArray.Count; i++)
		{
			JSONNode node = asArray[i];
			SpecialOfferMiniPack specialOfferMiniPack = SpecialOfferMiniPack.CreateSpecialOfferByJSON(node, this);
			this.miniPacks[i] = specialOfferMiniPack;
			// Ids are the offer id plus the index; offer "x" gives "x_0", "x_1" and so on. The id
			// is assigned after the pack is created.
			specialOfferMiniPack.Id = string.Format("{0}_{1}", this.Id, i);
		}
		// Segments must be linked after the mini-packs exist. If no segment id resolves, the offer
		// can never be available.
		this.LinkSegments(json["segments"]);
		this._checkAny = json["checkAny"].AsBool;
		// Percent is the highest mini-pack percent. The group array must not be empty, because Max
		// throws on an empty sequence.
		this.Percent = this.miniPacks.Max((SpecialOfferMiniPack x) => x.Percent);
	}

	private void LinkSegments(JSONNode json)
	{
		int count = json.Count;
		if (count > 0)
		{
			for (int i = 0; i < json.Count; i++)
			{
				string id = (string)json[i];
				OfferSegment segmentById = MonoSingleton<GameController>.Instance.SpecialOffers.GetSegmentById(id);
				// Segment ids the controller does not know are skipped silently.
				if (segmentById != null)
				{
					this._segments.Add(segmentById);
				}
			}
		}
	}

	public override string GetPercentText()
	{
		return base.GetPercentText();
	}

	public override void Use()
	{
		// The offer's own pack is a bonus. It is granted only when the sold-out rule holds and the
		// pack actually has products.
		if (this.IsSoldOut() && this.ProductsPack.Products.Count != 0)
		{
			this.ProductsPack.Use();
			UIThanksForPurchasePopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIThanksForPurchasePopup>("ThanksForPurchasePopup");
			if (window != null)
			{
				window.ShowTransactionResult(this.ProductsPack);
			}
			this.SendProductMovementsEvent(this.ProductsPack);
		}
	}

	private void SendProductMovementsEvent(ProductsPack pack)
	{
		for (int i = 0; i < pack.Products.Count; i++)
		{
			Product product = pack.Products[i];
			ProductSource source = product.Source;
			SpecialOfferSO specialOfferSO = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOfferSO(this);
			// Each product is reported as received for free, with priceCoins 0. The trigger ids
			// come from this offer's asset data.
			MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(delegate(IProductHandler x)
			{
				x.ProductMovements(new DTOProduct
				{
					productId = source.ProductId,
					productName = source.ProductName,
					movement_source_type_id = AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_STORE,
					product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD,
					amount = product.Count,
					priceCoins = 0,
					movement_source_id = "Location",
					action = AnalyticsConstants.ProductMovementAction.Rewarded,
					triggerId = specialOfferSO.buySourceId.key,
					triggerSourceId = specialOfferSO.buySourceTypeId.key,
					product_balance = source.GetProductBalance()
				});
			});
		}
	}

	public override bool IsAvailableOnLocation(SpecialOfferLocation location)
	{
		if (!base.IsAvailableOnLocation(location))
		{
			return false;
		}
		if (!MonoSingleton<IapController>.Instance.IsInitialized())
		{
			return false;
		}
		if (this.miniPacks.Any((SpecialOfferMiniPack x) => !x.IsInitialized()))
		{
			return false;
		}
		if (this.IsSoldOut())
		{
			return false;
		}
		// Find takes the first active segment in "segments" order, so the JSON order decides which
		// id is recorded.
		OfferSegment offerSegment = this._segments.Find((OfferSegment x) => x.IsActive());
		if (offerSegment != null)
		{
			this.currentSegmentOfferID = offerSegment.Id;
			return true;
		}
		return false;
	}

	public override bool IsSoldOut()
	{
		// For packs [sold, unsold], checkAny true gives sold out and false gives not sold out.
		if (this._checkAny)
		{
			return this.miniPacks.Any((SpecialOfferMiniPack x) => x.IsSoldOut());
		}
		return this.miniPacks.All((SpecialOfferMiniPack x) => x.IsSoldOut());
	}

	public override string GetPurchaseName()
	{
		return this.Id;
	}

	private bool _checkAny;

	private List<OfferSegment> _segments = new List<OfferSegment>();

	/// <summary>
	/// Set only when IsAvailableOnLocation finds an active segment; otherwise it keeps its previous
	/// value.
	/// </summary>
	public string currentSegmentOfferID;

	public SpecialOfferMiniPack[] miniPacks;
}
