/*
 * Represents one sub-offer inside a parent SpecialOffer. It keeps its own currency, rewards,
 * percent and duration, but delegates using, location availability, priority, location flags and
 * one-time purchase to the parent. Mini packs report as never expired and untimed, and take the
 * offer version from the parent rather than from their own JSON.
 */
using System;
using Products;
using SimpleJSON;
using Assets.Scripts.Core;

public abstract class SpecialOfferMiniPack : ISpecialOffer, IOfferMiniPack
{
    public string Id { get; set; }
    public SpecialOffer parrentOffer { get; set; }
    public CurrencyType CurrencyType { get; set; }
    public ProductsPack ProductsPack { get; set; }

    public int Percent { get; set; }
    public int OfferVersion { get; set; }
    public int Limit { get; set; }
    public int Duration { get; set; }
    public ISpecialOffer ParrentOffer
    {
        get { return parrentOffer; }
    }

    /// <summary>
    /// Reads parrent.OfferVersion before anything else, so parrent must not be null. The parent
    /// link is assigned only after InitByJSON returns, which means overrides of InitByJSON cannot
    /// reach the parent. Currency types other than RealMoney and GameMoney give null.
    /// </summary>
    public static SpecialOfferMiniPack CreateSpecialOfferByJSON(JSONNode json, SpecialOffer parrent)
    {
        var currency = CurrencyTypeExtensions.GetCurrencyType(json["type"]);

        if (currency == CurrencyType.RealMoney)
        {
            var offer = new StoreSpecialOfferMiniPack();
            offer.InitByJSON(json, parrent.OfferVersion);
            offer.parrentOffer = parrent;
            return offer;
        }

        if (currency == CurrencyType.GameMoney)
        {
            var offer = new GameSpecialOfferMiniPack();
            offer.InitByJSON(json, parrent.OfferVersion);
            offer.parrentOffer = parrent;
            return offer;
        }

        return null;
    }

    public abstract bool IsSoldOut();
    public virtual bool IsInitialized()
    {
        return true;
    }
    public virtual string GetLocalizedOldPriceText()
    {
        return "old";
    }
    public virtual string GetLocalizedNewPriceText()
    {
        return "new";
    }
    public virtual float GetLocalizedNewPriceValue()
    {
        return 0.0f;
    }
    public virtual string GetPercentText()
    {
        return string.Format("{0}%", Percent);
    }
    public abstract string GetPurchaseName();

    /// <summary>
    /// Purchases are recorded against the parent offer, not the mini pack.
    /// </summary>
    public virtual void Use()
    {
        parrentOffer.Use();
    }

    protected virtual void InitByJSON(JSONNode json, int offerVersion)
    {
        CurrencyType = CurrencyTypeExtensions.GetCurrencyType(json["type"]);
        ProductsPack = RewardsList.GetPack(json["rewards"].AsArray);

        // A missing field converts from a null string to 0. A non-numeric value makes
        // Convert.ToInt32 throw a FormatException.
        Percent = Convert.ToInt32((string)json["percent"]);
        OfferVersion = offerVersion;
        Duration = Convert.ToInt32((string)json["duration"]);
    }

    public bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        return parrentOffer.IsAvailableOnLocation(location);
    }

    public bool IsTimedOffer()
    {
        return false;
    }

    /// <summary>
    /// Returns a fixed positive value, consistent with IsTimedOffer being false.
    /// </summary>
    public int GetSecondsLeft()
    {
        return 1;
    }

    public Int32 Priority
    {
        get { return parrentOffer.Priority; }
    }

    public SpecialOfferLocation LocationFlags { get { return parrentOffer.LocationFlags; } }
    public bool OneTimePurchase { get { return parrentOffer.OneTimePurchase; } }
    public bool Expired { get { return false; } }
}
