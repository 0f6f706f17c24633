/*
 * Builds purchasable special offers from JSON and decides whether a given offer may be shown. The
 * static factory picks a concrete subclass from the "type" field, and that subclass's InitByJSON
 * fills the shared properties and works out the time window. IsAvailableOnLocation then combines
 * location flags, player level, spend history, days since purchase, a prerequisite purchase,
 * expiry and asset conditions. Expired is set once during init and later only by CheckExpiredNow,
 * so expiry is not re-evaluated unless a caller polls that method.
 */
using System;
using DG.Tweening;
using Products;
using SimpleJSON;
using Assets.Scripts.Core;
using UnityEngine;

public abstract class SpecialOffer : ISpecialOffer
{
    public string Id { get; private set; }
    public CurrencyType CurrencyType { get; private set; }
    public ProductsPack ProductsPack { get; private set; }

    public string AssetName { get; private set; }
    public SpecialOfferLocation LocationFlags { get; private set; }
    public int Percent { get; protected set; }

    public int MinLevel { get; private set; }
    public bool OneTimePurchase { get; private set; }

    public int DaysWithoutPurchase { get; private set; }
    public int DaysWithoutPurchaseFromLaunch { get; private set; }

    public float WastedMoney { get; private set; }
    public int MinWastedMoney { get; private set; }
    public int MaxWastedMoney { get; private set; }
    public string PurchasedOffer { get; private set; }

    public int Priority { get; private set; }

    public int LastRecoveryTime { get; private set; }

    public int OfferVersion { get; private set; }
    public int StartTime { get; private set; }
    public int EndTime { get; private set; }

    public bool Expired { get; private set; }

    public int Duration { get; set; }

    public int Limit { get; protected set; }

    /// <summary>
    /// Chooses the subclass by currency type and initialises it. Types other than RealMoney,
    /// GameMoney and Group yield null, so callers must handle a null offer.
    /// </summary>
    public static SpecialOffer CreateSpecialOfferByJSON(JSONNode json)
    {
        var currency = CurrencyTypeExtensions.GetCurrencyType(json["type"]);

        if (currency == CurrencyType.RealMoney)
        {
            // A real-money offer with at least one entry under "segments" becomes the advanced
            // variant. An empty or missing list gives the plain store offer.
            var offer = json["segments"].Count <= 0 ? new StoreSpecialOffer() : new AdvancedStoreSpecialOffer();
            offer.InitByJSON(json);
            return offer;
        }

        if (currency == CurrencyType.GameMoney)
        {
            var offer = new GameSpecialOffer();
            offer.InitByJSON(json);
            return offer;
        }

        if (currency == CurrencyType.Group)
        {
            var offer = new CombinedSpecialOffer();
            offer.InitByJSON(json);
            return offer;
        }

        return null;
    }

    public abstract void Use();
    public abstract bool IsSoldOut();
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
    /// Runs the checks in a fixed order and stops at the first one that fails. Offers with an empty
    /// AssetName never pass, because CheckAssetConditions rejects them.
    /// </summary>
    public virtual bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        // The location is a bit mask. For example, flags with bits A and B set pass when asked for
        // A, but fail when asked for C alone.
        if ((LocationFlags & location) == 0)
        {
            return false;
        }

        if (MonoSingleton<GameController>.Instance.GetMatch3Level() < MinLevel)
        {
            return false;
        }

        if (!CheckWastedMoney())
        {
            return false;
        }

        if (!CheckDays())
        {
            return false;
        }

        if (!CheckPurchasedOffer())
        {
            return false;
        }

        if (Expired)
        {
            return false;
        }
        
        if (!CheckAssetConditions())
        {
            return false;
        }

        return true;
    }

    public bool IsTimedOffer()
    {
        return EndTime > 0;
    }

    /// <summary>
    /// For an offer with no end time, EndTime is 0, so the result is negative. It also goes
    /// negative once a timed offer has ended.
    /// </summary>
    public int GetSecondsLeft()
    {
        return EndTime - DateTimeUtils.GetCurrentTime();
    }

    /// <summary>
    /// Returns true only on the call where the offer changes from live to expired. Later calls
    /// return false because Expired is already set.
    /// </summary>
    public bool CheckExpiredNow()
    {
        if (!Expired)
        {
            RecalculateExpired();
            return Expired;
        }

        return false;
    }

    /// <summary>
    /// A bound of zero disables that side of the check. With Min 10 and Max 50, a rounded-up total
    /// spend of 5 fails, 30 passes and 60 fails.
    /// </summary>
    public bool CheckWastedMoney()
    {
        if (MinWastedMoney > 0)
        {
            if (StorageController.Instance.IAPHistory.GetTotalMoneySpentCeil() < MinWastedMoney)
            {
                return false;
            }
        }

        if (MaxWastedMoney > 0)
        {
            if (StorageController.Instance.IAPHistory.GetTotalMoneySpentCeil() > MaxWastedMoney)
            {
                return false;
            }
        }

        return true;
    }

    public bool CheckDays()
    {
        var daysWithoutPurchase = StorageController.Instance.IAPHistory.GetDaysWithoutPurchase();

        if (daysWithoutPurchase < DaysWithoutPurchase)
        {
            return false;
        }

        // When this threshold is set, any player with a purchase on record is excluded. Non-payers
        // must also reach the day count.
        if (DaysWithoutPurchaseFromLaunch > 0)
        {
            if (StorageController.Instance.IAPHistory.IsDepositor())
            {
                return false;
            }

            if (daysWithoutPurchase < DaysWithoutPurchaseFromLaunch)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// An empty key means there is no prerequisite. Otherwise the named product must already appear
    /// in the purchase history.
    /// </summary>
    public bool CheckPurchasedOffer()
    {
        if (string.IsNullOrEmpty(PurchasedOffer))
        {
            return true;
        }

        var requiredProduct = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(PurchasedOffer);
        return StorageController.Instance.IAPHistory.IsProductPurchased(requiredProduct);
    }

    /// <summary>
    /// Looks up the offer's asset object through GameController. If that object has no conditions
    /// attached, the offer passes.
    /// </summary>
    public bool CheckAssetConditions()
    {
        if (string.IsNullOrEmpty(AssetName))
        {
            return false;
        }

        var specialOfferSO = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOfferSO(this);

        if (specialOfferSO == null)
        {
            return false;
        }

        if (specialOfferSO.conditions != null)
        {
            return specialOfferSO.conditions.GetState();
        }

        return true;
    }

    protected virtual void InitByJSON(JSONNode json)
    {
        Id = json["id"];
        CurrencyType = CurrencyTypeExtensions.GetCurrencyType(json["type"]);
        ProductsPack = RewardsList.GetPack(json["rewards"].AsArray);
        AssetName = json["asset"];
        // Parsing ignores case. A value that matches no SpecialOfferLocation name makes Enum.Parse
        // throw, which aborts initialisation.
        LocationFlags = (SpecialOfferLocation) Enum.Parse(typeof (SpecialOfferLocation), json["location"], true);
        Percent = json["percent"].AsInt;
        MinLevel = json["lvl"].AsInt;
        OneTimePurchase = "one-time".Equals((string)json["purchase"]);

        DaysWithoutPurchase = json["mdwp"].AsInt;
        DaysWithoutPurchaseFromLaunch = json["dwpfl"].AsInt;

        OfferVersion = json["reset"].AsInt;

        WastedMoney = json["wastedMoney"].AsFloat;
        // Reads the same "wastedMoney" key as the float above, but as an int for the lower spend
        // bound.
        MinWastedMoney = json["wastedMoney"].AsInt;
        MaxWastedMoney = json["wastedMoneyTo"].AsInt;
        PurchasedOffer = json["purchasedOffer"];

        Priority = json["priority"].AsInt;

        Duration = json["duration"].AsInt;

        Limit = json["limit"].AsInt;

        // A positive duration makes a per-player window anchored at the first show time stored in
        // history, or at the current time if none is stored. For example, first shown at 1000 with
        // a duration of 3600 gives an EndTime of 4600.
        if (Duration > 0)
        {
            var firstShowTime = StorageController.Instance.IAPHistory.GetFirstShowData(this);
            if (firstShowTime > 0)
            {
                StartTime = firstShowTime;
            }
            else
            {
                StartTime = DateTimeUtils.GetCurrentTime();    
            }
            
            EndTime = StartTime + Duration;
        }
        else
        {
            // Without a duration, "start" and "end" are read as millisecond timestamps and divided
            // by 1000 to get seconds. An unparsable or missing value leaves that time at 0.
            long timestamp;
            if (long.TryParse(json["start"], out timestamp))
            {
                StartTime = (int)(timestamp / 1000);    
            }
                    
            if (long.TryParse(json["end"], out timestamp))
            {
                EndTime = (int)(timestamp / 1000);
            }
        }
        
        // Must run after EndTime is set, so the initial Expired state reflects the window just
        // computed.
        RecalculateExpired();
    }

    private void RecalculateExpired()
    {
        // An EndTime of 0 means the offer is untimed, so it is never treated as expired.
        Expired = EndTime > 0 && EndTime <= DateTimeUtils.GetCurrentTime();
    }
}
