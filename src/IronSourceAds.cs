/*
 * Adapts the IronSource SDK to IAdvertisement: Init starts the SDK, creates a persistent event
 * object and subscribes to reward and failure events that forward to AdvertisementManager; Show
 * plays a rewarded video.
 */
using UnityEngine;
using UnityEngine.UI;

public class IronSourceAds : IAdvertisement
{
	private string appKey;

	public IronSourceEvents ironSourceEventManager;


	private bool m_isReady;

	public bool IsReady
	{
		get
		{
			// Once the SDK reports availability the answer is cached until Show resets it, so the
			// SDK is polled only while false.
			if (!m_isReady)
			{
				m_isReady = IronSource.Agent.isRewardedVideoAvailable();
			}
			return m_isReady;
		}
	}

	public void Init()
	{
		appKey = "YOUR_IRONSOURCE_APP_KEY";

		IronSource.Agent.init(appKey);
		IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
		if (!ironSourceEventManager)
		{
			ironSourceEventManager = new GameObject().AddComponent<IronSourceEvents>();
			// Kept across scene loads so SDK callbacks keep arriving.
			Object.DontDestroyOnLoad(ironSourceEventManager.gameObject);
		}
		IronSource.Agent.validateIntegration();


		IronSourceEvents.onRewardedVideoAdRewardedEvent += IronSourceEvents_onRewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent += IronSourceEvents_onRewardedVideoAdShowFailedEvent;

	}

	private void IronSourceEvents_onRewardedVideoAdShowFailedEvent(IronSourceError obj)
	{
		MonoSingleton<AdvertisementManager>.Instance.OnRewardedFailed();
	}

	private void IronSourceEvents_onRewardedVideoAdRewardedEvent(IronSourcePlacement obj)
	{
		MonoSingleton<AdvertisementManager>.Instance.OnRewardedCompleted(obj.getPlacementName());
	}

	public void Show()
	{
		m_isReady = false;
		IronSource.Agent.showRewardedVideo();
	}

	public void Show(string placement)
	{
		m_isReady = false;
		IronSource.Agent.showRewardedVideo(placement);
	}
}
