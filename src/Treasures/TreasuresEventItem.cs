/*
 * Keeps the Treasures event's win streak in CurrentLevel, which Save writes to the save record's
 * progress field and Load reads back. Load then resets the streak to 0 if the game came back from
 * match-3 and the cached progress mk equals a key in any part's match3Data. GetActivePart finds
 * the part for the loaded level. The popup and notification overrides skip the base display when
 * their name is empty.
 */
using UnityEngine;
using InGameEvents;

namespace Treasures
{
    [CreateAssetMenu(menuName = "SpecialEvent/Treasures")]
    public class TreasuresEventItem : SpecialEventItem
    {
        public int CurrentLevel { get; set; }

        /// <summary>
        /// Restores the win streak from saved progress.
        /// </summary>
        public override void Load(EventData.SEvent sEventData)
        {
            base.Load(sEventData);
            
            // The saved value comes first, so the check below can only lower it to 0.
            CurrentLevel = sEventData.progress;

            //check levels again
            if (GameController.Instance.wasLoadedFromMatch3)
            {
                var parts = GetParts<TreasuresEventPart>();

                for (int i = 0; i < parts.Count; i++)
                {
                    TreasuresEventPart part = parts[i];

                    for (int j = 0; j < part.match3Data.Count; j++)
                    {
                        string key = part.match3Data[j].key;

                        if (key == GlobalStorageController.Instance.LocalStorage.CachedUserProgress.progressData.mk)
                        {
                            CurrentLevel = 0;
                            // This leaves only the inner loop; the outer loop still checks the
                            // other parts, but CurrentLevel stays 0.
                            break;
                        }
                    }
                }
            }
        }

        public override void Save(EventData.SEvent sEventData)
        {
            base.Save(sEventData);
            sEventData.progress = CurrentLevel;
        }

        public TreasuresEventPart GetActivePart()
        {
            // Returns a part whose IsActive holds, meaning its match3Data has the loaded level's
            // type and key.
            return GetPart<TreasuresEventPart>(x => x.IsActive);
        }

        /// <summary>
        /// An event with no notification name shows no notification; null tells callers there is
        /// nothing to place.
        /// </summary>
        public override UIEventNotification GetNotificationElementPrefab()
        {
            if (string.IsNullOrEmpty(notificationObject.name))
            {
                return null;
            }

            return base.GetNotificationElementPrefab();
        }

        /// <summary>
        /// No popup name means the event has no popup to show.
        /// </summary>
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
            // Uses the same empty-name check as GetNotificationElementPrefab, so both skip the
            // notification together.
            if (string.IsNullOrEmpty(notificationObject.name))
            {
                return;
            }

            base.ShowNotificationItem();
        }
    }
}
