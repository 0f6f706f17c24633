using System;
using System.Collections.Generic;
using Bank;
using UnityEngine;

/// <summary>
/// Asset describing one special-offer popup: its window prefab, localization keys, notification
/// prefab and the analytics source attached to purchases made from it.
/// </summary>
public class SpecialOfferSO : ScriptableObject
{
	public string popupName;

	public string titleTextKey;

	public string descriptionTextKey;

	public string buttonTextKey;

	public string soldOutButtonTextKey;

	public string percentTextKey;

	public string saleNotificationName;

	public string saleTextKey;

	public string limitedTextKey;

	public string rewardPrefabNameTemplate;

	public int specialViewMaxLimit;

	public ConditionsObject conditions;

	[Header("Analytics")]
	[Constants("BuyIapSourceTypes")]
	public IntConstant buySourceTypeId;

	[Constants("BuyIapSources")]
	public IntConstant buySourceId;

	public List<AssetBundleSprite> additionalImages = new List<AssetBundleSprite>();

	/// <summary>
	/// Purchase source constants are set before the popup opens, so a purchase made from it is
	/// attributed to this offer; the show event counts as automatic unless the offers system was
	/// force-opened.
	/// </summary>
	public void ShowPopup(SpecialOffer specialOffer)
	{
		IapController.Instance.CurrentSourceIDConst = buySourceId;
		IapController.Instance.CurrentSourceTypeIDConst = buySourceTypeId;
		UIBaseSpecialOfferPopup specialOfferPopup = GetSpecialOfferPopup(specialOffer);
		specialOfferPopup.OpenWindow(specialOffer, this);
		AnalyticsController.Instance.Call<IBankHandler>(delegate(IBankHandler x)
		{
			x.BankOfferShowUp(new DTOOfferShowUp(specialOffer)
			{
				isAuto = (!GameController.Instance.SpecialOffers.IsForceOpen)
			});
		});
	}

	/// <summary>
	/// Called only for its side effect: creating and registering the offer's window (in the bank
	/// when its location flags allow). The returned popup is discarded.
	/// </summary>
	public void AddToBank(SpecialOffer specialOffer)
	{
		GetSpecialOfferPopup(specialOffer);
	}

	public void ShowNotificationItem(SpecialOffer specialOffer)
	{
		UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		window.notificationsPanel.saleNotificationContainer.ShowNotification(specialOffer);
	}

	public UISaleNotificationElement GetNotificationElementPrefab()
	{
		GameObject bundleAssetByName = AssetBundlesLoader.Instance.GetBundleAssetByName<GameObject>("uibundle", saleNotificationName, true);
		// A missing bundle asset is logged and yields null, so callers must handle a null prefab.
		if (!bundleAssetByName)
		{
			Debug.LogErrorFormat("Notification not found {0}", saleNotificationName);
			return null;
		}
		return bundleAssetByName.GetComponent<UISaleNotificationElement>();
	}

	public string GetLocalizedTitleText()
	{
		return Language.Get(titleTextKey, "SpecialOffers");
	}

	public string GetLocalizedDescriptionText()
	{
		// An empty or null key gives an empty string instead of a lookup.
		return (!string.IsNullOrEmpty(descriptionTextKey)) ? Language.Get(descriptionTextKey, "SpecialOffers") : string.Empty;
	}

	public string GetLocalizedButtonText()
	{
		return Language.Get(buttonTextKey, "SpecialOffers");
	}

	public string GetLocalizedSoldOutButtonText()
	{
		return Language.Get(soldOutButtonTextKey, "SpecialOffers");
	}

	public string GetLocalizedPercentText()
	{
		return Language.Get(percentTextKey, "SpecialOffers");
	}

	public string GetLocalizedSaleText()
	{
		return Language.Get(saleTextKey, "SpecialOffers");
	}

	public string GetLocalizedLimitedText(ISpecialOffer specialOffer)
	{
		// The localized text is a format template whose {0} receives the offer's Limit.
		return string.Format(Language.Get(limitedTextKey, "SpecialOffers"), specialOffer.Limit);
	}

	public UIBaseSpecialOfferPopup GetSpecialOfferPopup(ISpecialOffer specialOffer)
	{
		UIBaseSpecialOfferPopup popupPrefab = AssetBundlesLoader.Instance.GetBundleAssetByName<GameObject>("uibundle", popupName, true).GetComponent<UIBaseSpecialOfferPopup>();
		// Each offer gets its own window id, e.g. prefab nameId "Pack" and offer Id 7 give
		// "Pack7", so several offers can share one prefab.
		string offerNameId = popupPrefab.nameId + specialOffer.Id;
		string nameId = popupPrefab.nameId;
		// The shared prefab is renamed for the moment so that a copy made from it registers under
		// the offer-specific id.
		popupPrefab.nameId = offerNameId;
		UIBaseSpecialOfferPopup result;
		// An existing window is returned as it is, without calling Init again.
		if (!UIMainController.Instance.HasWindow(offerNameId))
		{
			if ((specialOffer.LocationFlags & SpecialOfferLocation.AnyBank) != 0)
			{
				UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
				result = UnityEngine.Object.Instantiate(popupPrefab.gameObject).GetComponent<UIBaseSpecialOfferPopup>();
				result.nameId = offerNameId;
				UIMainController.Instance.AddWindow(result);
				window.AddPack(result);
				result.Init(specialOffer, this);
			}
			else
			{
				UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
				// The game window builds the popup from the prefab; it is then found by the
				// offer-specific id.
				gameWindow.AddChildPopup(popupPrefab);
				result = UIMainController.Instance.GetWindow<UIBaseSpecialOfferPopup>(offerNameId);
				result.Init(specialOffer, this);
			}
		}
		else
		{
			result = UIMainController.Instance.GetWindow<UIBaseSpecialOfferPopup>(offerNameId);
		}
		// Restores the prefab's base name; without it the next call would stack ids, e.g.
		// "Pack77".
		popupPrefab.nameId = nameId;
		return result;
	}
}
