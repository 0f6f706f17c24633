/*
 * Ties the conditional-chest event into the match-3 level flow. The task logic is offered only
 * while the event item reports an active chest part for the current level type and key. Once the
 * level-complete window has fully closed, it advances the chest part's level count, refreshes
 * chest state, reports the new progress to analytics, and opens the event popup when the reward
 * becomes claimable. OnInit must run first, because it caches the event item that the other
 * methods read.
 */
using Match3Engine;
using Assets.Scripts.Cutscene;
using System.Collections;
using InGameEvents;
using UnityEngine;

namespace ConditionalChestEvent
{
    [NodeGroup("ConditionalChests")]
    public class ConditionalChestMatch3TaskLogic : CoreTaskLogicEventPart
    {
        protected ConditionalChestEventItem _chestItem;

        public override bool IsLogicAvailable ()
        {
            return _chestItem.GetActiveChestPart(LevelLoadController.Match3Type, LevelLoadController.LevelKey) != null;
        }

        public override void OnInit ()
        {
            _chestItem = (ConditionalChestEventItem)EventItem;
        }

        public override void CompleteLevel ()
        {
            base.CompleteLevel();

            var chestPart = _chestItem.GetPart<ConditionalChestPart>();

            chestPart.IncrementLevel();
            _chestItem.SetChestState(LevelLoadController.Match3Type, LevelLoadController.LevelKey);

            AnalyticsController.Instance.Call<ISpecialEventHandler>(x => x.SpecialEventProgress(new DTOSpecialEventProgress
            {
                customizationName = null,
                currencySpent = 0,
                progress = chestPart.CurrentLevel,
                eventLevelId = 0
            }));

            if(chestPart.CanGetReward)
            {
                EventItem.ShowPopup();
            }
        }

        public override IEnumerator FinishLevelRoutine ()
        {
            var completeWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");

            // Waiting for full closure keeps the progress increment and any reward popup from
            // happening while the level-complete UI is still on screen.
            yield return new WaitUntil(() => completeWindow.IsWindowCompletelyClosed());

            CompleteLevel();
        }
    }
}
