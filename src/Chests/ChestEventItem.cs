/*
 * Special event that owns chest parts, each keyed by a match-3 type and a level key. Finished
 * levels reach SetChestState, which locks the matching part's chest; each UpdateEvent then asks
 * every part that can give a reward to play its cutscene. The popup and the notification are
 * skipped when their names are empty, and the save data is an SChestEvent.
 */
using InGameEvents;
using UnityEngine;

namespace Chests
{
    [CreateAssetMenu(menuName = "SpecialEvent/ChestsEventItem")]
    public class ChestEventItem : SpecialEventItem
    {
        public override void Init()
        {
            base.Init();
        }

        public override void StartEvent()
        {
            base.StartEvent();
        }

        protected override EventData.SEvent CreateNewSaveData()
        {
            // Parts cast the save object to SChestEvent in Save and Load, so this type must be
            // created here.
            return new SChestEvent();
        }

        public virtual ChestPart GetActiveChestPart(Match3Engine.Match3Type type, string key)
        {
            // Returns the first part that matches both type and key, or null when the level has no
            // chest.
            return GetParts<ChestPart>().Find(x => x.match3Data.type == type && x.match3Data.key == key);
        }

        public override void ShowPopup()
        {
            if (string.IsNullOrEmpty(popupName))
                return;
            base.ShowPopup();
        }

        public override void ShowNotificationItem()
        {
            if (string.IsNullOrEmpty(notificationObject.name))
                return;
            base.ShowNotificationItem();
        }

        public virtual void SetChestState(Match3Engine.Match3Type type, string key)
        {
            var part = GetActiveChestPart(type, key);
            // Levels without a chest part are ignored here.
            if (part) part.SetChestState();
        }

        public override void UpdateEvent()
        {
            base.UpdateEvent();
            var parts = GetParts<ChestPart>();
            for (int i = 0; i < parts.Count; i++)
            {
                var part = parts[i];
                // PlayCutscene checks for itself whether the cutscene already played, so calling
                // it on every update only starts it once per reward cycle.
                if (part.CanGetReward) part.PlayCutscene();
            }
        }
    }
}
