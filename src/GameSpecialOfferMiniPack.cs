/*
 * Coin-priced pack inside a combined offer, with its price read from the JSON "amount" field.
 * Buying it spends coins and grants the pack. It then records a view keyed by pack id and offer
 * version, which makes IsSoldOut true. Next it refreshes the offer notification, bank offers and
 * combined offers, saves storage, shows the thanks popup and reports analytics, and finally runs
 * the base Use. When coins are short, the bank popup opens and its callback reopens the parent
 * offer. Because the viewed record includes OfferVersion, a new version makes the pack purchasable
 * again.
 */
using System;
using Assets.Scripts.Core;
using IAP;
using Products;
using SimpleJSON;

public class GameSpecialOfferMiniPack : SpecialOfferMiniPack
{
	public int PreviousPrice { get; set; }

	public int Price { get; set; }

	protected override void InitByJSON(JSONNode json, int offerVersion)
	{
		base.InitByJSON(json, offerVersion);
		// Unlike GameSpecialOffer, the price comes from "amount" rather than "price".
		this.Price = Convert.ToInt32((string)json["amount"]);
	}

	public override string GetLocalizedNewPriceText()
	{
		return this.Price.ToString();
	}

	public override bool IsSoldOut()
	{
		return MonoSingleton<StorageController>.Instance.IAPHistory.IsOfferViewed(this.Id, base.OfferVersion);
	}

	public override void Use()
	{
		if (MonoSingleton<GameController>.Instance.TrySpendCoins(this.Price))
		{
			this.ProductsPack.Use();
			// The view is recorded before the refresh calls and before SaveAll, so the sold-out
			// state is persisted in the same save.
			MonoSingleton<StorageController>.Instance.IAPHistory.AddOfferView(this.Id, base.OfferVersion);
			MonoSingleton<GameController>.Instance.SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
			MonoSingleton<GameController>.Instance.SpecialOffers.UpdateBankOffers();
			MonoSingleton<GameController>.Instance.SpecialOffers.UpdateCombinedOffers();
			MonoSingleton<StorageController>.Instance.SaveAll(false);
			UIThanksForPurchasePopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIThanksForPurchasePopup>("ThanksForPurchasePopup");
			if (window != null)
			{
				window.ShowTransactionResult(this.ProductsPack);
			}
			if (MonoSingleton<AnalyticsController>.HasInstance)
			{
				this.SendProductMovementsEvent(this.ProductsPack);
				// The multioffer event is sent only when the parent offer has its own bonus
				// products.
				if (this.parrentOffer.ProductsPack.Products.Count > 0)
				{
					MonoSingleton<AnalyticsController>.Instance.Call<IMultiofferHandler>(delegate(IMultiofferHandler x)
					{
						// isAuto is true unless the offers were force-opened. timeToEnd is the
						// parent offer's remaining seconds.
						x.MultiofferPurchase(new DTOMultiofferPurchase(this)
						{
							purchaseName = this.GetPurchaseName(),
							price = this.Price,
							isNewDepositor = false,
							isAuto = !MonoSingleton<GameController>.Instance.SpecialOffers.IsForceOpen,
							timeToEnd = this.parrentOffer.GetSecondsLeft()
						});
					});
				}
			}
			// The base Use runs last, after this pack's own handling.
			base.Use();
		}
		else
		{
			UIBankPopup window2 = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
			window2.OpenPopup(new Action<PopupCallbackParameters>(this.OnBankPopupCallback), false);
		}
	}

	private void SendProductMovementsEvent(ProductsPack pack)
	{
		for (int i = 0; i < pack.Products.Count; i++)
		{
			Product product = pack.Products[i];
			ProductSource source = product.Source;
			// The trigger ids come from the parent offer's asset data, while priceCoins is this
			// pack's own price.
			SpecialOfferSO parrentSo = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOfferSO(this.parrentOffer);
			MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(delegate(IProductHandler x)
			{
				x.ProductMovements(new DTOProduct
				{
					productId = source.ProductId,
					productName = source.ProductName,
					movement_source_type_id = AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_STORE,
					product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD,
					amount = product.Count,
					priceCoins = this.Price,
					movement_source_id = "Location",
					action = AnalyticsConstants.ProductMovementAction.Rewarded,
					triggerId = parrentSo.buySourceId.key,
					triggerSourceId = parrentSo.buySourceTypeId.key,
					product_balance = source.GetProductBalance()
				});
			});
		}
	}

	public override string GetPurchaseName()
	{
		return (this.Price > 0) ? "default_pack" : "free_pack";
	}

	private void OnBankPopupCallback(PopupCallbackParameters parameters)
	{
		MonoSingleton<GameController>.Instance.SpecialOffers.ShowSpecialOffer(this.parrentOffer);
	}
}
