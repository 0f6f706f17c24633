/*
 * Connects the IronSource rewarded-video agent to the shared provider interface. Init sets the
 * user id when an account exists and starts the agent with the platform key. It then creates one
 * persistent IronSourceEvents object and subscribes reward and show-failure callbacks that report
 * to AdvertisementManager. Show stores its placement because the failure callback carries none of
 * its own.
 */
using System;
using Assets.Scripts.Cutscene;
using BackOfficeSDK;
using UnityEngine;

namespace Ads
{
	public class IronSourceAds : AdvertisementProvider
	{
		[NonSerialized]
		protected IronSourceEvents ironSourceEventManager;
		/// <summary>
		/// Placement of the latest Show call; it is read back when a show fails.
		/// </summary>
		[NonSerialized]
		protected string placement;
		[SerializeField]
		protected string appAndroidKey = "YOUR_IRONSOURCE_ANDROID_APP_KEY";
		[SerializeField]
		protected string appIOSKey = "YOUR_IRONSOURCE_IOS_APP_KEY";

		/// <summary>
		/// Returns the iOS key on iOS devices and the Android key on every other platform.
		/// </summary>
		public string AppKey { 
			get { return Application.platform == RuntimePlatform.IPhonePlayer ? appIOSKey : appAndroidKey; } 
		}
		

		public override void Init()
		{
			if (DorberoId.CurrentAccount != null)
		      IronSource.Agent.setUserId(DorberoId.CurrentAccount.id.ToString());

			IronSource.Agent.init(AppKey);

			// The Unity object check makes a repeated Init reuse the existing event object instead
			// of creating another. DontDestroyOnLoad keeps that object across scene loads.
			if (!ironSourceEventManager)
			{
				ironSourceEventManager = new GameObject().AddComponent<IronSourceEvents>();
				ironSourceEventManager.name = typeof(IronSourceEvents).Name;
				GameObject.DontDestroyOnLoad(ironSourceEventManager.gameObject);
			}
			IronSource.Agent.validateIntegration();

			IronSourceEvents.onRewardedVideoAdRewardedEvent   += IronSourceEvents_onRewardedVideoAdRewardedEvent;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += IronSourceEvents_onRewardedVideoAdShowFailedEvent;
		}

		void IronSourceEvents_onRewardedVideoAdShowFailedEvent(IronSourceError obj)
		{
			MonoSingleton<AdvertisementManager>.Instance.VideoFailed(this, placement);
			UnityEngine.Debug.Log("IronSource videoFailed code: " + obj.getErrorCode());
		}

		void IronSourceEvents_onRewardedVideoAdRewardedEvent(IronSourcePlacement obj)
		{
			MonoSingleton<AdvertisementManager>.Instance.VideoCompleted(this, obj.getPlacementName());
		}

		public override void Show(string placement = "rewardedVideo")
		{
			IronSource.Agent.showRewardedVideo(placement);
			MonoSingleton<AdvertisementManager>.Instance.VideoStarted(this, placement);
			this.placement = placement;
		}

		public override void Cache(string placement = "rewardedVideo")
		{
		}

		public override bool IsReady(string placement = "rewardedVideo")
		{
			if(GeneralSettings.IsAmazonBuild())
				return false;
			
			// Readiness ignores the placement argument and only asks whether any rewarded video is
			// available.
			return IronSource.Agent.isRewardedVideoAvailable();
		}
	}
}
