/*
 * Defines a chest event whose chest parts are tied to particular match-3 levels. StartEvent runs
 * the base start and then plays the cutscene of each chest part. LaunchEvent registers a new timed
 * event under this item's id, resets the conditional chest's progress on the registered instance,
 * and refreshes the controller. The event stays available only until its reward is received. The
 * active chest for a level is the first ConditionalChestPart whose main or additional match-3 data
 * matches the level's type and key.
 */
using UnityEngine;
using Chests;
using Network.InGameEvents;

namespace ConditionalChestEvent
{
    [CreateAssetMenu(menuName = "SpecialEvent/ConditionalChestsEventItem")]
    public class ConditionalChestEventItem : ChestEventItem
    {
        /// <summary>
        /// Uses the same unit as DateTimeUtils.GetCurrentTime. Both values are multiplied by 1000
        /// when the event window is built.
        /// </summary>
        public int eventDuration;

        public override void StartEvent()
        {
            base.StartEvent();

            var chestParts = GetParts<ChestPart>();

            for (int i = 0; i < chestParts.Count; i++)
            {
                var chestPart = chestParts[i];

                chestPart.PlayCutscene();
            }
        }

        public void LaunchEvent()
        {
            var data = new Network.InGameEvents.EventData();

            data.id = id;

            // Example: a current time of 100 and an eventDuration of 60 give start 100000 and end
            // 160000.
            data.start = DateTimeUtils.GetCurrentTime() * 1000L;
            data.end = (DateTimeUtils.GetCurrentTime() + eventDuration) * 1000L;
            
            MonoSingleton<GameController>.Instance.EventController.AddEvent(data);

            // Progress is reset on the instance the controller returns for this id after AddEvent.
            // UpdateEvents runs only after that reset.
            var eventItem = MonoSingleton<GameController>.Instance.EventController.GetByKey(id);
            var conditionalChest = (eventItem as InGameEvents.CompositeEventItem).GetPart<ConditionalChestPart>();

            conditionalChest.ResetProgress();

            MonoSingleton<GameController>.Instance.EventController.UpdateEvents();
        }

        public override bool IsAvailable()
        {
            return base.IsAvailable() && !IsRewardReceived();
        }

        public override ChestPart GetActiveChestPart(Match3Engine.Match3Type type, string key)
        {
            // Find returns null when no part matches the level.
            return GetParts<ConditionalChestPart>().Find(x => IsConditionalChestPartActive(x, type, key));
        }

        private bool IsConditionalChestPartActive(ConditionalChestPart chestPart, Match3Engine.Match3Type type, string key)
        {
            // The main match-3 data is checked first. The additional entries are scanned only when
            // it does not match, and the first entry with both a matching type and key wins.
            if (chestPart.match3Data.type == type && chestPart.match3Data.key == key)
            {
                return true;
            }

            for (int i = 0; i < chestPart.additionalMatch3Data.Count; i++)
            {
                var data = chestPart.additionalMatch3Data[i];
                
                if (data.type == type)
                {
                    if(chestPart.additionalMatch3Data[i].key == key)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsRewardReceived()
        {
            // Reward state is read only from the part that GetPart returns.
            return GetPart<ConditionalChestPart>().IsRewardReceived();
        }
    }
}
