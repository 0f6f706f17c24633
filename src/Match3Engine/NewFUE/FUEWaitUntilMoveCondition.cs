/*
 * Condition that records MovesCount at the start and finishes once it has dropped by movesCount;
 * with the default of 1, a drop from 20 to 19 ends it.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public class FUEWaitUntilMoveCondition : FUECondition
    {
        [SerializeField]
        protected int movesCount = 1;

        public override IEnumerator Wait()
        {
            isFinished = false;
            int startMovesCount = SessionAssistant.MovesCount;
            yield return new WaitWhile(() => startMovesCount - SessionAssistant.MovesCount < movesCount);
            isFinished = true;
        }
    }

}
