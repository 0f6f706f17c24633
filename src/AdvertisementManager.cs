/*
 * Decides when a rewarded ad may be shown and handles the result. Init loads settings, picks an
 * IAdvertisement source and fills one cooldown entry per settings item. Show and ForceShow store
 * the type, check readiness and raise events bound to the source's Show. The source calls back
 * OnRewardedCompleted or OnRewardedFailed, which act on the stored playType; completion grants the
 * reward, restarts the cooldown and raises OnRewardComplete.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;

public class AdvertisementManager : MonoSingleton<AdvertisementManager>
{
	public AdvertisementSettings settings;

	public Products.WeightedProductsPack rewards;

	/// <summary>
	/// Chosen in InitAdvertisementSource; while null, IsReadyByType reports false.
	/// </summary>
	private IAdvertisement advertisementSource;

	/// <summary>
	/// Set by every Show or ForceShow call, even when no ad plays, and read later by the reward
	/// callbacks to pick what to grant and which slot to stamp.
	/// </summary>
	public PlayType playType;

	public event System.Action OnShow;

	public event System.Action<string> OnShowWithPlacement;

	public event System.Action<PlayType> OnRewardComplete;

	public bool isFilled;

	public bool AdViewForLivesBeforeLevel { get; set; }

	public bool showAskPopup;
	/// <summary>
	/// Indexed by (int)PlayType; each entry's time is that type's cooldown start, filled from
	/// settings and overwritten by SaveAdvertisement.
	/// </summary>
	public List<AdvertisementData.SAdvertisement> advertisements = new List<AdvertisementData.SAdvertisement>();

	protected override void Init()
	{
		base.Init();
		settings = AssetBundlesLoader.Instance.GetAdvertisementSettingsAsset(null, "AdvertisementSettings");
		InitAdvertisementSource();
		FillDefaultList();
	}

	public void InitAdvertisementSource()
	{
		AdvertisementSource source = settings.Source;
		if (source != AdvertisementSource.UnityAds)
		{
			if (source == AdvertisementSource.Supersonic)
			{
				advertisementSource = new IronSourceAds();
				rewards = GameController.Instance.ProductPackStorage.GetPack<Products.WeightedProductsPack>("AdsGifts");
			}
		}
		else
		{
			advertisementSource = new UnityAds();
			rewards = GameController.Instance.ProductPackStorage.GetPack<Products.WeightedProductsPack>("AdsUnsupportedGifts");
		}
		advertisementSource.Init();
		// Plain assignment replaces earlier subscribers, so these events forward only to the
		// current source.
		OnShow = advertisementSource.Show;
		OnShowWithPlacement = advertisementSource.Show;
	}

	public void FillDefaultList()
	{
		// One entry per settings item keeps this list aligned index-for-index with
		// settings.advertisementSettings.
		foreach (AdvertisementSettings.AdvertisementSettingsItem advertisementSettingsItem in settings.advertisementSettings)
		{
			AdvertisementData.SAdvertisement item = default(AdvertisementData.SAdvertisement);
			item.time = advertisementSettingsItem.time;
			advertisements.Add(item);
		}
		isFilled = true;
	}

	public bool IsReadyByDays(PlayType playType)
	{
		int days = settings.GetDays(playType);
		// For example, with 3 configured days the type unlocks once three days have passed since
		// first launch.
		return StorageController.Instance.IAPHistory.GetDaysFromFirstLaunch() >= days;
	}

	public bool IsReadyByType(PlayType playType)
	{
		bool isSourceReady = advertisementSource != null && advertisementSource.IsReady;
		// Cooldown example: a stored time of 1000 with a configured time of 300 passes once the
		// current time reaches 1300.
		bool isCooldownOver = DateTimeUtils.GetCurrentTime() >= advertisements[(int)playType].time + settings.GetTime(playType);
		return isSourceReady && isCooldownOver && IsReadyByDays(playType);
	}

	public bool IsReadyByTime(PlayType playType)
	{
		// Same as IsReadyByType but without asking the source whether an ad is loaded, which is
		// what ForceShow relies on.
		bool isCooldownOver = DateTimeUtils.GetCurrentTime() >= advertisements[(int)playType].time + settings.GetTime(playType);
		return isCooldownOver && IsReadyByDays(playType);
	}

	public void Show(PlayType type)
	{
		playType = type;
		if (IsReadyByType(type))
		{
			EventHelper.SafeCall(OnShow);
		}
	}

	public void Show(PlayType type, string placement)
	{
		playType = type;
		if (IsReadyByType(type))
		{
			EventHelper.SafeCall(OnShowWithPlacement, placement);
		}
	}

	/// <summary>
	/// Skips only the source readiness check; the cooldown and day limits still apply.
	/// </summary>
	public void ForceShow(PlayType type)
	{
		playType = type;
		if (IsReadyByTime(type))
		{
			EventHelper.SafeCall(OnShow);
		}
	}

	public void ForceShow(PlayType type, string placement)
	{
		playType = type;
		if (IsReadyByTime(type))
		{
			EventHelper.SafeCall(OnShowWithPlacement, placement);
		}
	}

	public void SaveAdvertisement()
	{
		// The whole struct is replaced because list elements are copies; the current time becomes
		// the new cooldown start.
		advertisements[(int)playType] = new AdvertisementData.SAdvertisement
		{
			playType = playType,
			time = DateTimeUtils.GetCurrentTime()
		};
	}

	public void OnRewardedCompleted(string placement)
	{
		UIAdvertisementPopup window;
		TrackAdData rewardedAdData;
		switch (playType)
		{
		case PlayType.OnScene:
			window = UIMainController.Instance.GetWindow<UIAdvertisementPopup>("AdvertisementPopup");
			if (window)
			{
				window.OpenPopup(placement, null, false);
			}
			break;
		case PlayType.OnGetMoreLives:
			AdViewForLivesBeforeLevel = true;
			if (GameController.HasInstance)
			{
				GameController.Instance.AddHearts(1);
				BraredexBackofficeAnalyticsController.Instance.ProductMovements(2, "Lives", 20, 8, 1, 0, string.Empty, "Location", false, placement);
				rewardedAdData = new TrackAdData
				{
					target = "Lives",
					end = true,
					rewardType = "Lives",
					rewardCount = 1,
					sourceTypeId = "get_more_lives",
					isDepositor = StorageController.Instance.IAPHistory.IsDepositor()
				};
				AnalyticsController.Instance.TrackAd(rewardedAdData);
			}
			break;
		case PlayType.OnTryAgainLevel:
		case PlayType.OnOutOfMoves:
			if (GameController.HasInstance)
			{
				GameController.Instance.AddHearts(1);
				BraredexBackofficeAnalyticsController.Instance.ProductMovements(2, "Lives", 20, 8, 1, 0, string.Empty, "Match3", false, placement);
				rewardedAdData = new TrackAdData
				{
					target = "Lives",
					end = true,
					rewardType = "Lives",
					rewardCount = 1,
					sourceTypeId = "match3_end_lives",
					isDepositor = StorageController.Instance.IAPHistory.IsDepositor()
				};
				AnalyticsController.Instance.TrackAd(rewardedAdData);
			}
			break;
		}
		// Tracking and cooldown stamping run for every play type, including ones no case matches.
		CyleTra.CyleTraController.Instance.TrackAdsWatchedEvents();
		SaveAdvertisement();
		// Raised last, after the cooldown is saved, so listeners see the updated state.
		EventHelper.SafeCall(OnRewardComplete, playType);
	}

	/// <summary>
	/// Only reports analytics with end set to false; the cooldown is not restarted.
	/// </summary>
	public void OnRewardedFailed()
	{
		switch (playType)
		{
		case PlayType.OnGetMoreLives:
		{
			TrackAdData rewardedAdData3 = new TrackAdData
			{
				target = "Lives",
				end = false,
				rewardType = "Lives",
				rewardCount = 1,
				sourceTypeId = "get_more_lives",
				isDepositor = StorageController.Instance.IAPHistory.IsDepositor()
			};
			AnalyticsController.Instance.TrackAd(rewardedAdData3);
			break;
		}
		case PlayType.OnTryAgainLevel:
		case PlayType.OnOutOfMoves:
		{
			TrackAdData rewardedAdData2 = new TrackAdData
			{
				target = "Lives",
				end = false,
				rewardType = "Lives",
				rewardCount = 1,
				sourceTypeId = "match3_end_lives",
				isDepositor = StorageController.Instance.IAPHistory.IsDepositor()
			};
			AnalyticsController.Instance.TrackAd(rewardedAdData2);
			break;
		}
		}
	}

	/// <summary>
	/// Skipping grants nothing and leaves the cooldown untouched.
	/// </summary>
	public void OnRewardedSkipped()
	{
	}
}
