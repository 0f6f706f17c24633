/*
 * Tracks a chain of reward boxes that are earned by winning specific match-3 levels. Each child
 * pack of reward is one box with a Level threshold. Wins add bonus points to CurrentCount, and
 * once the count reaches the threshold, UseReward grants the products and moves CurrentBox on.
 * LosingValue marks that a loss has happened since the last win, which the match-3 logic uses to
 * choose the smaller bonus. CurrentBox, CurrentCount and LosingValue round-trip through
 * SFirstAtemptEvent in Save and Load.
 */
using Products;
using static EventData;
using Assets.Scripts.Cutscene;
using Match3Engine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using InGameEvents;

namespace InGameEvents.FirstAtemptEvent
{
    [CreateAssetMenu(menuName = "SpecialEvent/FirstAtemptItem")]
    public class FirstAtemptEventItem : SpecialEventItem
    {
        [SerializeField]
        protected List<Match3EventData> match3Data = new List<Match3EventData>();

        [SerializeField]
        protected Products.NestedProductsPackWithLevel reward;

        [SerializeField]
        protected List<AssetBundleUIChestObject> uiChests = new List<AssetBundleUIChestObject>();

        public int CurrentBox
        {
            get;
            private set;
        }

        public int CurrentCount
        {
            get;
            private set;
        }
        
        public int LosingValue
        {
            get;
            set;
        }

        public int LastBonusReceived
        {
            get;
            private set;
        }

        public override void StartEvent()
        {
            base.StartEvent();
            // A freshly started event has no recorded loss.
            LosingValue = 0;
        }

        protected override SEvent CreateNewSaveData()
        {
            return new SFirstAtemptEvent();
        }

        public Products.NestedProductsPackWithLevel Reward
        {
            get
            {
                return reward;
            }
        }

        public int GetCurrentCountByBox()
        {
            // Returns the current box's threshold; CurrentBox must be below ChildPacks.Count,
            // which IsActive checks.
            return Reward.ChildPacks[CurrentBox].Level;
        }

        public List<UIChest> UIChests
        {
            get
            {
                List<UIChest> chests = new List<UIChest>();
                // Missing chest entries are added as null, so chest indices stay aligned with box
                // indices.
                for (int i = 0; i < uiChests.Count; i++)
                {
                    AssetBundleUIChestObject uiChest = uiChests[i];
                    UIChest time = uiChest != null ? uiChest.GetSource() : null;
                    chests.Add(time);
                }
                return chests;
            }
        }

        public override void Load(SEvent sEventData)
        {
            base.Load(sEventData);
            EventData.SFirstAtemptEvent save = (EventData.SFirstAtemptEvent)sEventData;
            this.CurrentBox = save.cb;
            this.CurrentCount = save.cc;
            this.LosingValue = save.lv;

            // A session resumed from inside a match-3 level that belongs to this event counts as a
            // loss, so the next win pays the reduced bonus.
            if(MonoSingleton<GameController>.Instance.wasLoadedFromMatch3)
            {
                for (int i = 0; i < match3Data.Count; i++)
                {
                    string levelKey = match3Data[i].key;
                    if(levelKey == GlobalStorageController.Instance.LocalStorage.CachedUserProgress.progressData.mk)
                    {
                        this.LosingValue = 1;
                        break;
                    }
                }
            }
        }

        public override void Save(SEvent sEventData)
        {
            base.Save(sEventData);
            EventData.SFirstAtemptEvent save = (EventData.SFirstAtemptEvent)sEventData;
            save.cb = this.CurrentBox;
            save.cc = this.CurrentCount;
            save.lv = LosingValue;
        }

        public bool IsActive
        {
            get
            {
                // True only while the level being played is one of the event's levels, matching
                // both type and key, and at least one box remains.
                return match3Data.FindIndex(x => x.type == Match3Engine.LevelLoadController.Match3Type && x.key == Match3Engine.LevelLoadController.LevelKey) != -1
                    && Reward.ChildPacks.Count > CurrentBox;
            }
        }

        public List<Product> GetReward()
        {
            ProductsPackWithLevel reward = this.reward.ChildPacks[CurrentBox];
            return reward.Products;
        }

        public bool IsOnKeyLevel(out int index)
        {
            // A box is ready when its threshold is no greater than CurrentCount. With Level 10, a
            // count of 10 gives true and index CurrentBox, while a count of 9 gives false and -1.
            bool isKeyLevel = Reward.ChildPacks.Count > CurrentBox && !(reward.ChildPacks[CurrentBox].Level > CurrentCount);
            index = isKeyLevel ? CurrentBox: -1;
            return isKeyLevel;
        }

        public void UseReward()
        {
            List<Product> reward = GetReward();
            for (int i = 0; i < reward.Count; i++)
            {
                Product product = reward[i];
                product.Use();
                product.Track(ProductSource.ECombainedEvent);
            }

            // The next box starts counting from zero; points never carry over between boxes.
            CurrentCount = 0;
            CurrentBox += 1;
        }

        public void CheckForCorrectData()
        {
            // Advances past a box whose threshold is already met, without granting its products.
            if (IsActive && 
                reward.ChildPacks[CurrentBox].Level <= CurrentCount)
            {
                CurrentCount = 0;
                CurrentBox += 1;
            }
        }

        public override UIEventNotification GetNotificationElementPrefab()
        {
            // With no notification object name set, no prefab is returned, and
            // ShowNotificationItem likewise does nothing.
            if (string.IsNullOrEmpty(notificationObject.name))
            {
                return null;
            }
            return base.GetNotificationElementPrefab(); 
        }

        public override void ShowPopup()
        {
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
        public void AddBonus(int value) 
        {
            // The bonus is capped at what the box still needs. Level 10, count 8 and value 5
            // record a bonus of 2 and bring the count to exactly 10.
            LastBonusReceived = Mathf.Min(value, reward.ChildPacks[CurrentBox].Level - CurrentCount);
            CurrentCount += LastBonusReceived;
        }
    }
}
