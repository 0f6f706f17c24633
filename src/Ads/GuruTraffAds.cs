/*
 * Connects the GuruTraff video SDK to the shared provider interface and forwards its events to
 * AdvertisementManager. Init must run first. It initializes the SDK, subscribes the dismiss,
 * load-failure and reward callbacks, which report skipped, failed and completed videos, and
 * registers this object as an analytics handler. Show starts playback and reports the start at
 * once. Authorized purchases are passed on to the SDK as purchase events.
 */
using System;
using Assets.Scripts.Cutscene;
using BackOfficeSDK;
using GuruTraffSDK;
using Products;
using UnityEngine;

namespace Ads
{
	public class GuruTraffAds : AdvertisementProvider, IIAPHandler, IAnalyticsHandler
	{
		[SerializeField]
		protected string appAndroidId;
		[SerializeField]
		protected string appIOSId;

		public string AppId { get { return appAndroidId; } }

		public override void Init()
		{
			// AppId reads only appAndroidId, so the Android id is used on every platform.
			GuruTraff.Initialize(AppId);
			GuruTraff.VideoReceiveReward  += GuruTraff_VideoReceiveReward;
			GuruTraff.VideoDidFailToLoad  += GuruTraff_VideoDidFailToLoad;
			GuruTraff.VideoDidDismiss     += GuruTraff_VideoDidDismiss;
			MonoSingleton<AnalyticsController>.Instance.AddHandler(this);
		}

		public override bool IsReady(string placement = "rewardedVideo")
		{
			// Amazon builds never offer this network's videos, whatever the SDK reports.
			if (GeneralSettings.IsAmazonBuild())
				return false;

			return GuruTraff.IsReadyVideo(placement);
		}

		/// <summary>
		/// A dismissed video counts as skipped; only the reward callback reports completion.
		/// </summary>
		void GuruTraff_VideoDidDismiss(string placement)
		{
			MonoSingleton<AdvertisementManager>.Instance.VideoSkipped(this, placement);
		}

		void GuruTraff_VideoDidFailToLoad(string placement, AdError error)
		{
			MonoSingleton<AdvertisementManager>.Instance.VideoFailed(this, placement);
		}

		void GuruTraff_VideoReceiveReward(string placement)
		{
			MonoSingleton<AdvertisementManager>.Instance.VideoCompleted(this, placement);
		}

		public override void Show(string placement = "rewardedVideo")
		{
			GuruTraff.ShowVideo(placement);
			MonoSingleton<AdvertisementManager>.Instance.VideoStarted(this, placement);
		}

		public override void Cache(string placement = "rewardedVideo")
		{
			GuruTraff.CacheVideo(placement);
		}


		/// <summary>
		/// Only Authorized results are forwarded; every other TXN_RESULT is ignored.
		/// </summary>
		public void ResultTransaction(DTOBuyIap data, TXN_RESULT result, string purchaseName, string paymentId, bool test = false)
		{
			if (result == TXN_RESULT.Authorized)
			{
				var iapProduct = data.iapProduct;
				var mobileProdcut = iapProduct as IAPMobileProduct;
				GuruTraff.PurchaseEvent(mobileProdcut.MobileProductData);
			}
		}

		public void DepositTrigger(IAPProduct iapProduct, string triggerType, int triggerTypeId, string player_location)
		{
		}

		public void SendTransaction(IAPProduct iapProduct)
		{
		}

		public void TrackBankPopupEvents()
		{
		}

		public void SpecialOfferPurchase(GameSpecialOffer gameSpecialOffer)
		{
		}

		[Serializable]
		public class ReceiptIOS
		{
			public string Payload;
		}

		[Serializable]
		public class ReceiptAndroid
		{
			public string Payload;
		}

		[Serializable]
		public class GetJson
		{
			public string signature;
			public string json;
		}
	}
}
