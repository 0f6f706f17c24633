/*
 * Runs a line event: each time level rewards are sent on a tied match-3 level, a shared counter
 * rises, and some counter values pay out a reward pack. LineEventItem keeps the counter as
 * CurrentLevel and stores it in the event data's progress field. LineEventPart holds reward packs
 * keyed by level and the match-3 levels it is active on. LineMatch3TaskLogic raises the counter
 * when level rewards are sent and reports progress to analytics. Both part classes cache the item
 * in OnInit and read it afterwards, and the event ends once CurrentLevel passes the highest pack
 * level.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI;
using Match3Engine;
using Products;
using UnityEngine;


namespace LineEvent
{
    /// <summary>
    /// Event item whose only extra state is CurrentLevel, round-tripped through SEvent.progress by
    /// Load and Save.
    /// </summary>
    [CreateAssetMenu(menuName = "SpecialEvent/LineEventItem")]
    public class LineEventItem : InGameEvents.SpecialEventItem
    {
        /// <summary>
        /// Raised by LineMatch3TaskLogic after level rewards and by LineEventPart.UseReward at the
        /// highest level.
        /// </summary>
        public int CurrentLevel { get; set; }

        public override void Load(EventData.SEvent sEventData)
        {
            base.Load(sEventData);
            CurrentLevel = sEventData.progress;
        }
        
        
        public override void Save(EventData.SEvent sEventData)
        {
            base.Save(sEventData);
            sEventData.progress = CurrentLevel;
        }

        /// <summary>
        /// Picks the part tied to the loaded match-3 level; callers treat null as no matching part.
        /// </summary>
        public LineEventPart GetActivePart()
        {
            return GetPart<LineEventPart>(x => x.IsActive);
        }

        public override UIEventNotification GetNotificationElementPrefab()
        {
            // Without a notification object name, no prefab is offered and ShowNotificationItem
            // also does nothing.
            if (string.IsNullOrEmpty(notificationObject.name))
            {
                return null;
            }

            return base.GetNotificationElementPrefab();
        }

        public override void ShowPopup()
        {
            // No popup name configured means nothing is shown.
            if (string.IsNullOrEmpty(popupName))
            {
                return;
            }
            
            base.ShowPopup();
        }

        public override void ShowNotificationItem()
        {
            if (string.IsNullOrEmpty(notificationObject.name))
            {
                return;
            }
            
            base.ShowNotificationItem();
        }

        public override bool IsEventEnd()
        {
            // The event ends early once CurrentLevel has passed the active part's highest pack
            // level, e.g. packs at 3, 6 and 10 with CurrentLevel 11; otherwise the base decides.
            var activePart = GetActivePart();
            if (activePart != null && IsAvailableAndInited())
            {
                if (!activePart.IsAvailable)
                {
                    return true;
                }
            }
            
            return base.IsEventEnd();
        }
    }
    
    /// <summary>
    /// Event part holding the reward packs per line level, the match-3 levels it is active on and
    /// the chest visuals.
    /// </summary>
    [Assets.Scripts.Cutscene.NodeGroup("Line")]
    public class LineEventPart : InGameEvents.EventPart
    {
        protected LineEventItem m_LineEventItem;
        [SerializeField]
        protected Products.NestedProductsPackWithLevel reward;
        [SerializeField] protected List<Match3EventData> match3Data = new List<Match3EventData>();
        [SerializeField]
        protected List<AssetBundleUIChestObject> uiChests = new List<AssetBundleUIChestObject>();

        public NestedProductsPackWithLevel Reward => reward;

        public List<UIChest> UIChests
        {
            get
            {
                // One entry per serialized slot, with null for empty slots, so indices match
                // uiChests.
                var result = new List<UIChest>();
                for(int i = 0; i < uiChests.Count; i++)
                {
                    var assetBundelChest = uiChests[i];
                    var chest = assetBundelChest != null ? assetBundelChest.GetSource() : null;
                    result.Add(chest);
                }
                return result;
            }
        }

        public override bool IsAvailable
        {
            get
            {
                // Available while CurrentLevel is at most the highest ChildPacks level: with packs
                // at 3, 6 and 10, level 10 is still available and 11 is not.
                var eventItem = (LineEventItem)EventItem;
                if (eventItem == null) return false;
                
                var maxLevel = reward.ChildPacks.Max(x => x.Level);
                return eventItem.CurrentLevel <= maxLevel;
            }
        }

        /// <summary>
        /// True only exactly at the highest pack level, not past it.
        /// </summary>
        public bool IsMaxLevel()
        {
            var maxLevel = reward.ChildPacks.Max(x => x.Level);
            return ((LineEventItem) EventItem).CurrentLevel == maxLevel;
        }

        public bool IsActive
        {
            get
            {
                // Active when any match3Data entry matches both the loaded level's type and its
                // key.
                return match3Data.FindIndex(x => x.type == LevelLoadController.Match3Type && x.key == LevelLoadController.LevelKey) != -1;
            }
        }

        public override void OnInit()
        {
            // GetReward, IsOnKeyLevel and UseReward read this cached item, so OnInit has to run
            // before them.
            m_LineEventItem = (LineEventItem) EventItem;
        }

        public List<Product> GetReward()
        {
            // Only a pack whose Level equals CurrentLevel is matched.
            var packWithLevel = reward.ChildPacks.Find(x => x.Level == m_LineEventItem.CurrentLevel);
            return packWithLevel.Products;
        }

        public bool IsOnKeyLevel(out int index)
        {
            // index is the position in ChildPacks of the pack for CurrentLevel, or -1 when that
            // level has no pack.
            index = reward.ChildPacks.FindIndex(x => x.Level == m_LineEventItem.CurrentLevel);
            return index != -1;
        }
        
        public void UseReward()
        {
            var rewards = GetReward();
            for (int i = 0; i < rewards.Count; i++)
            {
                var reward = rewards[i];
                reward.Use();
                reward.Track(AddDestination.ProgressRewardType.HappyHour);
            }

            // At the highest level, using the reward pushes CurrentLevel past the max, so
            // IsAvailable turns false and IsEventEnd can end the event.
            if (IsMaxLevel())
            {
                m_LineEventItem.CurrentLevel += 1;
                m_LineEventItem.UpdateEvent();
            }
        }
    }

    /// <summary>
    /// Task logic that is live only while some line part matches the loaded match-3 level, and that
    /// raises line progress when level rewards are sent.
    /// </summary>
    [Assets.Scripts.Cutscene.NodeGroup("Line")]
    public class LineMatch3TaskLogic : InGameEvents.CoreTaskLogicEventPart
    {
        protected LineEventItem m_LineEventItem;

        public override bool IsLogicAvailable()
        {
            return m_LineEventItem.GetActivePart() != null;
        }

        public override void OnInit()
        {
            m_LineEventItem = (LineEventItem)EventItem;
        }

        public override void StartLevel()
        {
            base.StartLevel();

            if (MonoSingleton<Match3AnalyiticsController>.HasInstance)
            {
                // Exposes the line level to match-3 analytics when that controller exists.
                MonoSingleton<Match3AnalyiticsController>.Instance.additionalEventProgress2 = m_LineEventItem.CurrentLevel;
            }
        }

        public override void SendRewardsBeforeConvert(List<Match3Level.LevelReward> rewards)
        {
            var part = m_LineEventItem.GetActivePart();
            if (part)
            {
                // Base rewards are sent and the counter raised only while below the highest pack
                // level; at the max, neither happens.
                if (part.Reward.ChildPacks.Max(x => x.Level) > m_LineEventItem.CurrentLevel)
                {
                    base.SendRewardsBeforeConvert(rewards);
                    // The counter is raised before the key-level check, so IsOnKeyLevel looks at
                    // the level just reached.
                    m_LineEventItem.CurrentLevel += 1;
                    
                    var index = -1;
                    if (part.IsOnKeyLevel(out index))
                    {
                        // Example: packs at 3, 6 and 10 with CurrentLevel now 6 give index 1 and
                        // next pack 10, so 4 levels till next reward; at the last pack it stays 0.
                        var tillNextReward = 0;
                        var currentReward = part.Reward.ChildPacks[index];
                        if (index < part.Reward.ChildPacks.Count - 1)
                        {
                            var nextReward = part.Reward.ChildPacks[index + 1];
                            tillNextReward = nextReward.Level - m_LineEventItem.CurrentLevel;
                        }
                        
                        DTOSpecialEvent data = new DTOSpecialEvent();
                        data.TaskId = m_LineEventItem.id;
                        data.TaskActionId = "ReceivedReward";
                        data.TypeId = MonoSingleton<Match3AnalyiticsController>.Instance.typeId;
                        data.LevelVer = MonoSingleton<Match3AnalyiticsController>.Instance.levelVersion;
                        data.LevelVerDate = MonoSingleton<Match3AnalyiticsController>.Instance.levelDateTime;
                        data.LevelsTillNextReward = tillNextReward;
                        for (int i = 0; i < currentReward.Products.Count; i++)
                        {
                            var product = currentReward.Products[i];
                            data.rewards.Add(new DTOSpecialEvent.SReward()
                            {
                                id = product.Source.Id,
                                amount = product.Count
                            });
                        }
                        
                        // The reward analytics event lists every product of the pack just reached.
                        MonoSingleton<AnalyticsController>.Instance.Call<ISpecialEventHandler>(x =>
                        {
                            x.SpecialEvent(data);
                        });
                    }
                }
            }
            
            // Line progress is reported on every call, even when no part is active or the counter
            // did not move.
            MonoSingleton<AnalyticsController>.Instance.Call<ILineEventHandler>(x =>
            {
                var data = new DTOLineProgress();
                data.timeToEnd = m_LineEventItem.EndDate - DateTimeUtils.GetCurrentTime();
                data.lineId = m_LineEventItem.id;
                data.progress = m_LineEventItem.CurrentLevel;
                x.LineProgress(data);
            });

            
            
            // Refreshes the analytics value with the possibly raised level.
            if (MonoSingleton<Match3AnalyiticsController>.HasInstance)
            {
                MonoSingleton<Match3AnalyiticsController>.Instance.additionalEventProgress2 = m_LineEventItem.CurrentLevel;
            }
        }
    }
}
