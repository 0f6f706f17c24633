/*
 * Implements IAdvertisement on top of IronSource rewarded video. Init starts the SDK with the
 * device's unique identifier as the user id. It also makes sure an IronSourceEvents component
 * exists on a GameObject kept across scenes, and subscribes to the reward and show-failure events.
 * Those events are passed on to AdvertisementManager as completed or failed rewards. IsReady and
 * Show check for and play a rewarded video, optionally for a named placement, and depend on Init
 * having run first.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class SuperSonicAds : IAdvertisement
{
    private string appKey;
    public IronSourceEvents ironSourceEventManager;

    public SuperSonicAds()
    {
    }

    public void Init()
    {
        appKey = "YOUR_IRONSOURCE_APP_KEY";
        IronSource.Agent.init(appKey);
        IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
        // A new event object is created only when none is assigned; DontDestroyOnLoad keeps it
        // alive across scene loads.
        if (!ironSourceEventManager)
        {
            ironSourceEventManager = new GameObject().AddComponent<IronSourceEvents>();
            UnityEngine.Object.DontDestroyOnLoad(ironSourceEventManager.gameObject);
        }
        // The events are static, so each Init call attaches its handlers to the class-wide event
        // lists.
        IronSourceEvents.onRewardedVideoAdRewardedEvent += new Action<IronSourcePlacement>(IronSourceEvents_onRewardedVideoAdRewardedEvent);
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += new Action<IronSourceError>(IronSourceEvents_onRewardedVideoAdShowFailedEvent);
    }

    private void IronSourceEvents_onRewardedVideoAdShowFailedEvent(IronSourceError obj)
    {
        MonoSingleton<AdvertisementManager>.Instance.OnRewardedFailed();
    }

    private void IronSourceEvents_onRewardedVideoAdRewardedEvent(IronSourcePlacement obj)
    {
        MonoSingleton<AdvertisementManager>.Instance.OnRewardedCompleted();
    }

    public bool IsReady
    {
        get
        {
            return IronSource.Agent.isRewardedVideoAvailable();
        }
    }

    public void Show()
    {
        IronSource.Agent.showRewardedVideo();
    }

    public void Show(string placement)
    {
        IronSource.Agent.showRewardedVideo(placement);
    }
}
