/*
 * Condition that is true only when the event controller exists, holds an event under id, and that
 * event reports itself available and initialised; any missing piece gives false.
 */
using Assets.Scripts.Quests;
using InGameEvents;

namespace Assets.Scripts.Cutscene
{
    public class ActionAvailableEvent : ActionConditionBase
    {
        public string id;

        public override bool GetState()
        {
            EventItem eventItem;

            if(MonoSingleton<GameController>.Instance.EventController == null){
                return false;
            }

            if (!MonoSingleton<GameController>.Instance.EventController.TryGetByKey(id, out eventItem))
                return false;

            return eventItem.IsAvailableAndInited();
        }

    }
}
