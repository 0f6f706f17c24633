/*
 * Special offer paid with in-game coins, with old and new prices read from JSON strings. Use tries
 * to spend the price. On success it grants the pack, saves storage and reports the purchase to
 * analytics unless debug mode is on. When the coins are short, it opens the bank popup, and that
 * popup's callback shows this offer again. Sold-out state comes from the purchase history's viewed
 * record, and a sold-out offer is hidden on every location.
 */
using System;
using Assets.Scripts.Core;
using IAP;
using Products;
using SimpleJSON;

public class GameSpecialOffer : SpecialOffer
{
	public int PreviousPrice { get; set; }

	public int Price { get; set; }

	protected override void InitByJSON(JSONNode json)
	{
		base.InitByJSON(json);
		// Convert.ToInt32 turns a null string into 0 and throws on non-numeric text.
		this.PreviousPrice = Convert.ToInt32((string)json["previousPrice"]);
		this.Price = Convert.ToInt32((string)json["price"]);
	}

	public override string GetLocalizedOldPriceText()
	{
		return this.PreviousPrice.ToString();
	}

	public override string GetLocalizedNewPriceText()
	{
		return this.Price.ToString();
	}

	public override float GetLocalizedNewPriceValue()
	{
		return this.Price;
	}

	public override void Use()
	{
		if (MonoSingleton<GameController>.Instance.TrySpendCoins(this.Price))
		{
			this.ProductsPack.Use();
			MonoSingleton<StorageController>.Instance.SaveAll(false);
			// Analytics are skipped when no controller instance exists or when debug mode is on.
			if (MonoSingleton<AnalyticsController>.HasInstance && !ResourceManager.GetGeneralSettings().DebugMode)
			{
				MonoSingleton<AnalyticsController>.Instance.Call<IIAPHandler>(delegate(IIAPHandler x)
				{
					x.SpecialOfferPurchase(this);
				});
			}
		}
		else
		{
			UIBankPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
			window.OpenPopup(new Action<PopupCallbackParameters>(this.OnBankPopupCallback), false);
		}
	}

	public override bool IsAvailableOnLocation(SpecialOfferLocation location)
	{
		return base.IsAvailableOnLocation(location) && !this.IsSoldOut();
	}

	public override bool IsSoldOut()
	{
		return MonoSingleton<StorageController>.Instance.IAPHistory.IsOfferViewed(this);
	}

	private void OnBankPopupCallback(PopupCallbackParameters parameters)
	{
		MonoSingleton<GameController>.Instance.SpecialOffers.ShowSpecialOffer(this);
	}

	public override string GetPurchaseName()
	{
		// A price of 0 or less is reported as "free_pack".
		return (this.Price > 0) ? "default_pack" : "free_pack";
	}
}
