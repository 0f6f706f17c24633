/*
 * Holds one daily sub-task: its configured complexity, target progress, reward, skip price,
 * description key and UI element sources, plus its runtime progress and dates. Its state is read
 * from EndDate: 0 means ready to start, a future time means active, and the current or a past time
 * means expired. The parent event owns the task, copies its dates to it and stores its id,
 * progress and end date itself, which is why Save and Load here do nothing.
 */
using System;
using System.Collections.Generic;
using InGameEvents;
using Match3Engine;
using Products;
using UnityEngine;

namespace DailyTasks
{
    [CreateAssetMenu(menuName = "SpecialEvent/DailyTasks/DailyTaskSubEventItem")]
    public class DailyTaskSubEventItem : SpecialEventItem, IComparable<DailyTaskSubEventItem>
    {
        /// <summary>
        /// Must be set before StartEvent, which reads the start and end dates from it.
        /// </summary>
        protected IDailyTaskEventItem parentEventItem;

        [SerializeField] protected List<AssetBundleGameObject> tasksElements = new List<AssetBundleGameObject>();
        [SerializeField] protected int complexity;
        [SerializeField] protected int maxProgress;
        [NonSerialized] public bool isRewardReceived;
        [SerializeField] protected ProductsPack reward;
        [SerializeField] private Price _skipPrice;
        [SerializeField] protected LocalizationData localization;

        public IDailyTaskEventItem ParentEventItem
        {
            get => parentEventItem;
            set => parentEventItem = value;
        }

        public int Complexity => complexity;
        public int MaxProgress => maxProgress;
        public int Progress { get; set; }
        /// <summary>
        /// Snapshot of Progress taken at level start by the task logic; the result popup compares
        /// it with Progress.
        /// </summary>
        public int ProgressBeforeLevel { get; set; }
        public int PrevProgress { get; set; }

        public LocalizationData Localization => localization;
        public Price SkipPrice => _skipPrice;

        public override void Init()
        {
            base.Init();
        }

        public List<UIDailyTaskElement> GetTasksElements()
        {
            List<UIDailyTaskElement> uiDynamicGameObjects = new List<UIDailyTaskElement>();
            for (int i = 0; i < tasksElements.Count; i++)
            {
                AssetBundleGameObject ubAsset = tasksElements[i];
                GameObject go = ubAsset.GetSource();
                if (go)
                {
                    UIDailyTaskElement uiDynamicGO = go.GetComponent<UIDailyTaskElement>();
                    if (uiDynamicGO)
                    {
                        uiDynamicGameObjects.Add(uiDynamicGO);
                        continue;
                    }
                }

                // Used when the source is missing or has no UIDailyTaskElement: a prefab is looked
                // up by the asset's name under RewardPrefabs. Entries found by neither route are
                // skipped, so the list can be shorter than tasksElements.
                GameObject prefab = ResourceManager.GetResource<GameObject>("RewardPrefabs", ubAsset.name);
                if (prefab)
                {
                    UIDailyTaskElement uiDynamicGO = prefab.GetComponent<UIDailyTaskElement>();
                    if (uiDynamicGO)
                    {
                        uiDynamicGameObjects.Add(uiDynamicGO);
                    }
                }
            }

            return uiDynamicGameObjects;
        }

        public ProductsPack GetReward()
        {
            return reward;
        }

        public override UIPopupWindow GetSpecialEventPopup()
        {
            if (!m_Popup)
            {
                UISpecialEventPopup uiSpecialEventPopup = MonoSingleton<AssetBundlesLoader>.Instance
                    .GetBundleAssetByName<GameObject>("uibundle", popupName, true)
                    .GetComponent<UISpecialEventPopup>();
                // Appending id gives each sub-task's popup its own nameId; the popup is created
                // once and then reused through m_Popup.
                string popupNameId = uiSpecialEventPopup.nameId + id;
                UISpecialEventPopup popup = Instantiate(uiSpecialEventPopup);
                popup.nameId = popupNameId;
                m_Popup = popup;
            }

            return m_Popup;
        }

        public override void StartEvent()
        {
            if (IsStarted())
            {
                return;
            }

            StartDate = ParentEventItem.StartDate;
            EndDate = ParentEventItem.EndDate;
            base.StartEvent();
        }

        public bool IsActive()
        {
            return EndDate > DateTimeUtils.GetCurrentTime();
        }

        public bool IsReadyToStart()
        {
            return EndDate == 0;
        }

        public bool IsDone()
        {
            // Exact equality; the level-complete path caps Progress at MaxProgress, and the
            // counting logics stop incrementing once it is reached.
            return Progress == MaxProgress;
        }

        public bool IsExpired()
        {
            // An EndDate equal to the current time already counts as expired; an EndDate of 0
            // never does.
            return EndDate != 0 && !(EndDate > DateTimeUtils.GetCurrentTime());
        }

        public override List<ICoreTaskLogic> GetCoreTaskLogics()
        {
            if (IsActive())
            {
                return base.GetCoreTaskLogics();
            }

            return new List<ICoreTaskLogic>();
        }

        public override void Clear()
        {
            if (m_Popup)
            {
                MonoSingleton<UIMainController>.Instance.RemoveWindow(m_Popup);
            }

            base.Clear();
        }

        public override void Save(EventData.SEvent sEventData)
        {
        }

        public override void Load(EventData.SEvent sEventData)
        {
        }

        #region Compare

        public int CompareTo(DailyTaskSubEventItem other)
        {
            if (other.complexity != complexity)
            {
                // Orders by ascending complexity: this 1 against other 3 returns -1. Equal
                // complexity returns 0 whatever the ids.
                return other.complexity > complexity ? -1 : 1;
            }

            return 0;
        }

        #endregion

        [Serializable]
        public struct LocalizationData
        {
            [SerializeField] private string descriptionTextKey;

            /// <summary>
            /// Looked up in the Events table on every read.
            /// </summary>
            public string Description => Language.Get(descriptionTextKey, "Events");
        }
    }
}
