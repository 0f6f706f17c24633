/*
 * Ties a match-3 level to the chest event. The logic applies only when the loaded level's type and
 * key match a chest part. After the level-complete window has fully closed, it completes the level
 * and updates that part's chest state.
 */
using Assets.Scripts.Cutscene;
using System.Collections;
using UnityEngine;
using InGameEvents;

namespace Chests
{
    [NodeGroup("Chests")]
    public class ChestMatch3TaskLogic : CoreTaskLogicEventPart
    {
        protected ChestEventItem m_ChestItem;

        public override bool IsLogicAvailable()
        {
            return m_ChestItem.GetActiveChestPart(Match3Engine.LevelLoadController.Match3Type, Match3Engine.LevelLoadController.LevelKey) != null;
        }

        public override void OnInit()
        {
            // Precondition: EventItem must be a ChestEventItem, as this direct cast throws
            // otherwise.
            m_ChestItem = (ChestEventItem)EventItem;
        }

        public override void CompleteLevel()
        {
            base.CompleteLevel();
            m_ChestItem.SetChestState(Match3Engine.LevelLoadController.Match3Type, Match3Engine.LevelLoadController.LevelKey);
        }

        public override IEnumerator FinishLevelRoutine()
        {
            UILevelCompleteWindow completeWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
            // Waits so the level completes and the chest state changes only after the complete
            // window has fully closed.
            yield return new WaitUntil(completeWindow.IsWindowCompletelyClosed);
            CompleteLevel();
        }
    }
}
