/*
 * Tracks a level counter for a level-complete event, stored in the save record's progress field,
 * and skips its popup or notification when the name for either is empty. The active part is the
 * one whose level list contains the loaded match3 level; that part raises CurrentLevel and grants
 * rewards when it is reached. The event ends once that part has nothing left to receive, otherwise
 * the base rule decides.
 */
using Assets.Scripts.Cutscene;
using static EventData;
using InGameEvents;
using Match3Engine;
using UnityEngine;

namespace LevelCompleteEvent
{
    [CreateAssetMenu(menuName = "SpecialEvent/LevelCompleteEventItem")]
    public class LevelCompleteEventItem : SpecialEventItem
    {
        /// <summary>
        /// The part's AddProgress raises this by one; rewards unlock when it reaches their level.
        /// </summary>
        public int CurrentLevel { get; set; }
        public int LastLevel { get; set; }

        #region API
        /// <summary>
        /// LastLevel starts equal to the loaded progress.
        /// </summary>
        public override void Load(SEvent sEventData)
        {
            base.Load(sEventData);
            CurrentLevel = sEventData.progress;
            LastLevel = CurrentLevel;
        }

        public override void Save(SEvent sEventData)
        {
            base.Save(sEventData);
            // Only CurrentLevel is persisted; Load rebuilds LastLevel from it.
            sEventData.progress = CurrentLevel;
        }

        public LevelCompleteEventPart GetActivePart()
        {
            // Selects a part whose match3Data lists the currently loaded level's type and key.
            return GetPart<LevelCompleteEventPart>(x => x.IsActive);
        }

        public override UIEventNotification GetNotificationElementPrefab()
        {
            // An empty notification name means this event has no notification.
            if (string.IsNullOrEmpty(notificationObject.name))
            {
                return null;
            }
            return base.GetNotificationElementPrefab();
        }

        public override void ShowPopup()
        {
            // An empty popupName also silences the part's UpdateEvent and reward-popup callback,
            // since both call ShowPopup.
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
            LevelCompleteEventPart levelCompleteEventPart = GetActivePart();
            // Ends early once the active part has every reward received.
            if (levelCompleteEventPart != null && IsAvailableAndInited() && levelCompleteEventPart.IsAvailable == false)
            {
                return true;
            }
            return base.IsEventEnd();
        }
        #endregion
    }
}
