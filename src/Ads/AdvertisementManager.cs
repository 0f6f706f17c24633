/*
 * Central entry point for ads. It loads the settings asset, reads per-placement show times from
 * storage, picks the highest-priority ready provider to show a video, and receives that provider's
 * callbacks. The callbacks forward to the placement's AdsUnit for rewards and analytics, then
 * raise the matching event. Only completion saves the show time and re-caches, so the interval
 * check restarts from the last completed view.
 */
using System;
using Advertising.Network;
using Assets.Scripts.Core;
using UnityEngine;

/// <summary>
/// Process advertisement networks for showing ui ad videos
/// </summary>
namespace Ads
{
    public class AdvertisementManager : MonoSingleton<AdvertisementManager>
    {
        protected AdvertisementSettings settings;
        protected AdvertisementData saveData;

        public event Action<AdvertisementProvider, string> OnVideoStarted;
        public event Action<AdvertisementProvider, string> OnVideoCompleted;
        public event Action<AdvertisementProvider, string> OnVideoSkipped;
        public event Action<AdvertisementProvider, string> OnVideoFailed;

        public bool showAskPopup;

        public AdvertisementSettings Settings { get { return settings; } }

        /// <summary>
        /// Every other method reads settings, and the readiness checks also read saveData, so this
        /// must run first. Each unit's placement is asked to cache on every provider up front.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            settings = MonoSingleton<AssetBundlesLoader>.Instance.GetAdvertisementSettingsAsset(null, "AdvertisementSettings");
            settings.Init();
            saveData = MonoSingleton<StorageController>.Instance.data.adsData;
            AdvertisingUserStatusLoader.Load();
            for (int i = 0; i < settings.AdsUnits.Count; ++i)
            {
                var unit = settings.AdsUnits[i];
                for (int j = 0; j < settings.AdsProviders.Count; ++j)
                {
                    var provider = settings.AdsProviders[j];
                    provider.Cache(unit.Placement);
                }
            }
        }

        /// <summary>
        /// Full readiness requires four things: the device is reachable and online, some provider
        /// reports the placement ready, and the unit's conditions and interval allow it.
        /// </summary>
        public bool IsReady(string placement = "rewardedVideo")
        {
            if (!GameServer.Instance.CheckReachability())
            {
                return false;
            }

            if (!GameServer.Instance.IsOnline())
            {
                return false;
            }

            var provider = settings.GetProviderWithHighestPrior(x => x.IsReady(placement));

            return provider && IsUnitReady(placement);
        }

        public bool IsUnitReady(string placement = "rewardedVideo")
        {
            var adv = saveData.GetAdvertisementByPlacement(placement);
            // A placement never shown has a last time of 0, so only the unit's conditions and
            // interval decide.
            int lastTime = adv != null ? adv.time : 0;
            var unit = settings.GetUnit(placement);
            if(unit && unit.IsAvailable)
            {
                // Interval 300 with a saved time of 1000 makes the placement ready from time 1300
                // onward.
                int time = unit.Interval + lastTime;
                return DateTimeUtils.GetCurrentTime() >= time;
            }
            return false;
        }

        /// <summary>
        /// Unlike IsReady, this skips the reachability and online checks; if no provider is ready,
        /// nothing happens.
        /// </summary>
        public void Show(string placement = "rewardedVideo")
        {
            bool isReady = IsUnitReady(placement);
            if (!isReady)
            {
                return;
            }

            var provider = settings.GetProviderWithHighestPrior(x => x.IsReady(placement));

            if (provider)
            {
                provider.Show(placement);
            }
        }

        /// <summary>
        /// Applies display of advertisement immediately, without checking ready state
        /// </summary>
        /// <param name="placement"></param>
        public void ForceShow(string placement = "rewardedVideo")
        {
            // Skips the unit's conditions and interval, but still needs a provider that reports
            // the placement ready.
            var provider = settings.GetProviderWithHighestPrior(x => x.IsReady(placement));

            if (provider)
            {
                provider.Show(placement);
            }
        }

        /// <summary>
        /// Stores the current time as the placement's last show, creating the save entry on first
        /// use, then re-caches the placement on every provider.
        /// </summary>
        public void SaveAdvertisement(string placement)
        {
            var ad = saveData.GetAdvertisementByPlacement(placement);

            if(ad == null)
            {
                saveData.SaveAdvertisement(new AdvertisementData.SAdvertisement() {
                    placement = placement,
                    time = DateTimeUtils.GetCurrentTime()
                });
            }
            else
            {
                ad.time = DateTimeUtils.GetCurrentTime();
            }

            for (int j = 0; j < settings.AdsProviders.Count; ++j)
            {
                var provider = settings.AdsProviders[j];
                provider.Cache(placement);
            }
        }

        public void VideoStarted(AdvertisementProvider provider, string placement)
        {
            var unit = settings.GetUnit(placement);
            unit.OnVideoStarted(provider, placement);
            EventHelper.SafeCall(OnVideoStarted, provider, placement);
        }

        /// <summary>
        /// Process reward depended on placement and update saveData
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="placement"></param>
        public void VideoCompleted(AdvertisementProvider provider, string placement)
        {
            // Saved before the unit hook, so the interval counts from this completion.
            SaveAdvertisement(placement);

            var unit = settings.GetUnit(placement);
            if(unit != null)
            {
                unit.OnVideoCompleted(provider, placement);
            }
            EventHelper.SafeCall(OnVideoCompleted, provider, placement);
            MonoSingleton<StorageController>.Instance.data.adjustData.AddAds();
        }

        /// <summary>
        /// Called when ad was skipped
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="placement"></param>
        public void VideoSkipped(AdvertisementProvider provider, string placement)
        {
            // No time is saved and no unit hook runs, so a skip grants nothing and leaves the
            // interval unchanged.
            EventHelper.SafeCall(OnVideoSkipped, provider, placement);
        }

        /// <summary>
        /// Called when ad was finished incorrect
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="placement"></param>
        public void VideoFailed(AdvertisementProvider provider, string placement)
        {
            // The show time is not saved here, so a failure does not restart the interval.
            var unit = settings.GetUnit(placement);
            unit.OnVideoFailed(provider, placement);
            EventHelper.SafeCall(OnVideoFailed, provider, placement);
        }
    }
}
