/*
 * Configures one ad placement as an asset and turns provider video callbacks into rewards and
 * analytics. OnVideoStarted picks the reward pack and stores it in CachedReward. OnVideoFailed and
 * OnVideoCompleted then read only that cached pack, so they do nothing if it was never set.
 * Completion grants and tracks each product, while failure only reports analytics and counts the
 * ad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Products;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;

namespace Ads
{
    [CreateAssetMenu(menuName = "Settings/Advertisement/AdsUnit")]
    public class AdsUnit : ScriptableObject
    {
        [SerializeField] protected string id;
        [SerializeField] protected string placement;
        /// <summary>
        /// Minimum gap added to the placement's last saved show time before the manager treats the
        /// unit as ready again.
        /// </summary>
        [SerializeField] protected int interval;
        [SerializeField] protected BaseProductsPack rewardPack;
        [Header("Analytics")]
        [SerializeField] protected string movementSourceTypeId;

        [SerializeField] protected List<ConditionNode> conditions = new List<ConditionNode>();

        public string Id { get { return id; } }
        public string Placement { get { return placement; } }
        public int Interval { get { return interval; } }
        public BaseProductsPack RewardPack { get { return rewardPack; } }
        public List<ConditionNode> Conditions { get { return conditions; } }

        public bool IsAvailable
        {
            get
            {
                //need to update not state conditions. For example time interval conditions!
                for(int i =0; i< conditions.Count; ++i)
                {
                    // Unity's implicit bool check skips null and destroyed condition assets.
                    if (conditions[i])
                    {
                        conditions[i].Update();
                    }
                }

                // FindIndex gives -1 only when no live condition has a false state, so an empty
                // list counts as available.
                return conditions.FindIndex(x => x && !x.GetState()) == -1;
            }
        }

        public string MovementSourceTypeId { get { return movementSourceTypeId; } }
        public BaseProductsPack CachedReward { get; set; }

        /** Called when advertisement video is started. */
        public virtual void OnVideoStarted(AdvertisementProvider provider, string placement)
        {
            // A provider-specific pack for this placement takes precedence; if GetOverridePack
            // returns null, the unit's own rewardPack is used.
            CachedReward = provider.GetOverridePack(placement) ?? rewardPack;
        }

        /** Called when advertisement video is failed. */
        public virtual void OnVideoFailed(AdvertisementProvider provider, string placement)
        {
            // A null cached pack means nothing was picked at start, so no analytics or ad count is
            // sent.
            if (!CachedReward)
            {
                return;
            }
            // Each base product is cast to Product so its Source and Count can be read.
            var rewards = CachedReward.GetBaseProducts().ConvertAll(x => (Product)x);

            foreach(var reward in rewards)
            {
                // One event per product, with end = false marking a view that did not finish.
                var adData = new DTOAd() {
                    target = reward.Source.ProductName,
                    end = false,
                    rewardType = reward.Source.ProductName,
                    rewardCount = reward.Count,
                    sourceTypeId = movementSourceTypeId,
                    isDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor()
                };

                MonoSingleton<AnalyticsController>.Instance.Call<IAdsHandler>(x => x.Ad(adData));
            }

            // Failed views are counted here, while the manager counts completed views itself.
            MonoSingleton<StorageController>.Instance.data.adjustData.AddAds();
        }

        /** Called when advertisement video is played. */
        public virtual void OnVideoCompleted(AdvertisementProvider provider, string placement)
        {
            if (!CachedReward)
            {
                return;
            }

            var rewards = CachedReward.GetBaseProducts().ConvertAll(x => (Product)x);

            foreach (var reward in rewards)
            {
                // Each product is granted and then tracked under the advertisement-reward
                // sub-target with the placement name, before the end = true event is sent.
                reward.Use();
                reward.Track((int)GameEconomy.Debug.TransactionSubTargetType.AdvertisementReward, placement);

                var adData = new DTOAd()
                {
                    target = reward.Source.ProductName,
                    end = true,
                    rewardType = reward.Source.ProductName,
                    rewardCount = reward.Count,
                    sourceTypeId = movementSourceTypeId,
                    isDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor()
                };

                MonoSingleton<AnalyticsController>.Instance.Call<IAdsHandler>(x => x.Ad(adData));
            }
        }
    }
}
