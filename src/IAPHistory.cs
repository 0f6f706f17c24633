/*
 * Records a player's in-app purchases and the special offers they have seen, as serializable data
 * written by StorageController. Purchases are grouped by product key and scene, and offer views by
 * offer id; each entry keeps the highest version recorded. The money-based AddNewPurchase wraps
 * the count-based one, updates the spending totals, calls Recalculate to refresh
 * LastPurchaseUnixTime, and can save. The viewed and limited checks compare a stored version with
 * the offer's current version, so a newer offer version counts as not yet seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using UnityEngine;

[Serializable]
public class IAPHistory
{
	[Serializable]
	public class IAPHistoryItem
	{
		public string ProductKey;

		public int PurchaseCount;

		public int LastPurchaseUnixTime;

		public int OfferVersion;

		public string sceneName;

		public IAPHistoryItem(string key, int count, int lasttime, int offerVersion)
		{
			ProductKey = key;
			PurchaseCount = count;
			LastPurchaseUnixTime = lasttime;
			OfferVersion = offerVersion;
		}

		public void AddPurchase(int count, int lastTime, int offerVersion)
		{
			PurchaseCount += count;
			// Max keeps the latest time and the highest version even when an older purchase is
			// merged in after a newer one.
			LastPurchaseUnixTime = Mathf.Max(lastTime, LastPurchaseUnixTime);
			OfferVersion = Mathf.Max(OfferVersion, offerVersion);
		}
	}

	[Serializable]
	public class IAPHistoryViewedOffer
	{
		public string Id;

		public int OfferVersion;

		public int FirstShowData;

		public int LimitedVersion;

		public IAPHistoryViewedOffer(string id, int offerVersion)
		{
			Id = id;
			OfferVersion = offerVersion;
			// Set when the view is first recorded; SetFirstShowData can reset it later.
			FirstShowData = DateTimeUtils.GetCurrentTime();
		}
	}

	[SerializeField]
	private List<IAPHistoryItem> _itemsList = new List<IAPHistoryItem>();

	[SerializeField]
	private List<IAPHistoryViewedOffer> _viewedOffersList = new List<IAPHistoryViewedOffer>();

	[SerializeField]
	private int _firstLaunchUnixTime;

	public float TotalMoneySpent;

	public int LastPurchaseUnixTime;

	public int DepositsBeforeLevel;

	public int DepositsOnLvl;

	public float Gross;

	public float LastDepositValue;

	public float MaxDepositValue;

	public IAPHistory()
	{
		_firstLaunchUnixTime = DateTimeUtils.GetCurrentTime();
	}

	public int FirstLaunchUnixTime
	{
		get
		{
			return _firstLaunchUnixTime;
		}
		set
		{
			// Zero or negative values are ignored, so the time set in the constructor stays.
			if (value > 0)
			{
				_firstLaunchUnixTime = value;
			}
		}
	}

	public void AddNewPurchase(string productKey, int count, int lastTime, int offerVersion)
	{
		string currentSceneName = MonoSingleton<SceneLoader>.Instance.CurrentSceneName;
		// The match needs both key and scene, so one product bought in two scenes gets two
		// separate entries.
		IAPHistoryItem iAPHistoryItem = _itemsList.Find((IAPHistoryItem x) => x.ProductKey == productKey && x.sceneName == currentSceneName);
		if (iAPHistoryItem != null)
		{
			iAPHistoryItem.AddPurchase(count, lastTime, offerVersion);
		}
		else
		{
			_itemsList.Add(new IAPHistoryItem(productKey, count, lastTime, offerVersion)
			{
				sceneName = currentSceneName
			});
		}
		// Only match3-sourced purchases add to Gross and split deposits by scene; every other
		// source counts as a deposit before the level.
		if (MonoSingleton<IapController>.Instance.CurrentSourceTypeIDConst.key == "match3")
		{
			IAPProduct itemByProductKey = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(productKey);
			if (itemByProductKey != null)
			{
				Gross += itemByProductKey.PriceUSD;
			}
			if (currentSceneName == "Match3Scene")
			{
				DepositsOnLvl++;
			}
			else
			{
				DepositsBeforeLevel++;
			}
		}
		else
		{
			DepositsBeforeLevel++;
		}
	}

	public void AddNewPurchase(string productKey, float moneySpent, int offerVersion, bool save = true)
	{
		AddNewPurchase(productKey, 1, DateTimeUtils.GetCurrentTime(), offerVersion);
		TotalMoneySpent += moneySpent;
		LastDepositValue = moneySpent;
		MaxDepositValue = Mathf.Max(MaxDepositValue, moneySpent);
		// Runs after the item is added or merged, so LastPurchaseUnixTime includes this purchase's
		// time.
		Recalculate();
		if (save)
		{
			MonoSingleton<StorageController>.Instance.SaveAll(false);
		}
	}

	public void AddOfferView(SpecialOffer offer)
	{
		AddOfferView(offer.Id, offer.OfferVersion);
	}

	public void AddOfferViewAsLimited(SpecialOffer offer)
	{
		// Called first so an entry exists before its LimitedVersion is raised below.
		AddOfferView(offer.Id, offer.OfferVersion);
		IAPHistoryViewedOffer iAPHistoryViewedOffer = _viewedOffersList.Find((IAPHistoryViewedOffer x) => x.Id.Equals(offer.Id));
		// LimitedVersion only ever grows.
		if (iAPHistoryViewedOffer != null && iAPHistoryViewedOffer.LimitedVersion < offer.OfferVersion)
		{
			iAPHistoryViewedOffer.LimitedVersion = offer.OfferVersion;
		}
	}

	public void AddOfferView(string offerId, int offerVersion)
	{
		IAPHistoryViewedOffer iAPHistoryViewedOffer = _viewedOffersList.Find((IAPHistoryViewedOffer x) => x.Id.Equals(offerId));
		if (iAPHistoryViewedOffer != null)
		{
			iAPHistoryViewedOffer.OfferVersion = Mathf.Max(iAPHistoryViewedOffer.OfferVersion, offerVersion);
		}
		else
		{
			_viewedOffersList.Add(new IAPHistoryViewedOffer(offerId, offerVersion));
		}
	}

	public void SetFirstShowData(SpecialOffer offer)
	{
		IAPHistoryViewedOffer iAPHistoryViewedOffer = _viewedOffersList.Find((IAPHistoryViewedOffer x) => x.Id.Equals(offer.Id));
		if (iAPHistoryViewedOffer != null)
		{
			iAPHistoryViewedOffer.FirstShowData = DateTimeUtils.GetCurrentTime();
		}
	}

	public int GetFirstShowData(SpecialOffer offer)
	{
		IAPHistoryViewedOffer iAPHistoryViewedOffer = _viewedOffersList.Find((IAPHistoryViewedOffer x) => x.Id.Equals(offer.Id));
		if (iAPHistoryViewedOffer != null)
		{
			// A stored version below the offer's version means the offer changed since it was
			// shown, so 0 is returned as if it was never shown.
			if (iAPHistoryViewedOffer.OfferVersion < offer.OfferVersion)
			{
				return 0;
			}
			return iAPHistoryViewedOffer.FirstShowData;
		}
		return 0;
	}

	public bool IsOfferViewed(SpecialOffer offer)
	{
		return IsOfferViewed(offer.Id, offer.OfferVersion);
	}

	public bool IsOfferViewedAsLimited(SpecialOffer offer)
	{
		IAPHistoryViewedOffer iAPHistoryViewedOffer = _viewedOffersList.Find((IAPHistoryViewedOffer x) => x.Id.Equals(offer.Id));
		// True only when LimitedVersion is at least the offer's version; stored 2 against offer 3
		// gives false.
		return iAPHistoryViewedOffer != null && !(iAPHistoryViewedOffer.LimitedVersion < offer.OfferVersion);
	}

	public bool IsOfferViewed(string offerId, int offerVersion)
	{
		IAPHistoryViewedOffer iAPHistoryViewedOffer = _viewedOffersList.Find((IAPHistoryViewedOffer x) => x.Id.Equals(offerId));
		return iAPHistoryViewedOffer != null && !(iAPHistoryViewedOffer.OfferVersion < offerVersion);
	}

	public bool IsProductPurchased(IAPProduct product)
	{
		if (product == null)
		{
			return false;
		}
		if (_itemsList.Count == 0)
		{
			return false;
		}
		if (!product.IsOfferProduct)
		{
			return false;
		}
		// Entries with other keys map to -1, so num is the highest purchased version for this
		// HistoryKey, or -1 if none; an unbought product with version 0 gives -1 >= 0, false.
		int num = _itemsList.Max((IAPHistoryItem x) => x.ProductKey.Equals(product.HistoryKey) ? x.OfferVersion : (-1));
		return num >= product.OfferVersion;
	}

	public int GetProductPurchasesCount(IAPProduct product)
	{
		// Matches on Key, not HistoryKey, and takes only the first entry, so purchases stored
		// under other scenes are not added in.
		IAPHistoryItem iAPHistoryItem = _itemsList.Find((IAPHistoryItem x) => x.ProductKey == product.Key);
		return (iAPHistoryItem != null) ? iAPHistoryItem.PurchaseCount : 0;
	}

	public List<IAPHistoryViewedOffer> GetViewedOffers()
	{
		// Returns the live list, so changes made by callers change the stored history.
		return _viewedOffersList;
	}

	public List<IAPHistoryItem> GetItems()
	{
		return _itemsList;
	}

	public int GetDaysWithoutPurchase()
	{
		// Counts from the later of last purchase and first launch; 200000 elapsed seconds gives 2
		// days, since Days drops the part-day.
		int value = DateTimeUtils.GetCurrentTime() - Mathf.Max(LastPurchaseUnixTime, FirstLaunchUnixTime);
		if (value > 0)
		{
			TimeSpan timeSpan = new TimeSpan(0, 0, value);
			return timeSpan.Days;
		}
		return 0;
	}

	public int GetDaysFromFirstLaunch()
	{
		int value = DateTimeUtils.GetCurrentTime() - FirstLaunchUnixTime;
		if (value > 0)
		{
			TimeSpan timeSpan = new TimeSpan(0, 0, value);
			return timeSpan.Days;
		}
		return 0;
	}

	public bool IsDepositor()
	{
		return _itemsList.Count > 0;
	}

	public float GetAverageDepositValue()
	{
		int num = 0;
		for (int i = 0; i < _itemsList.Count; i++)
		{
			num += _itemsList[i].PurchaseCount;
		}
		// Total spend divided by purchase counts across all entries; 30 spent over 4 purchases
		// gives 7.5.
		return (num == 0) ? 0f : (TotalMoneySpent / (float)num);
	}

	public void Recalculate()
	{
		// Max throws on an empty list, so with no purchases the field is left as it was.
		if (_itemsList.Count > 0)
		{
			LastPurchaseUnixTime = _itemsList.Max((IAPHistoryItem x) => x.LastPurchaseUnixTime);
		}
	}

	public int GetTotalMoneySpentCeil()
	{
		// Rounds up, so 4.01 spent becomes 5.
		return Mathf.CeilToInt(TotalMoneySpent);
	}
}
