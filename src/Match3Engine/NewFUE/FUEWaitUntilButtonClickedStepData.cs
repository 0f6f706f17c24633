/*
 * Condition that resets isFinished, then waits until the current FUE popup raises onComplete.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public class FUEWaitUntilButtonClickedStepData : FUECondition
    {
        public override IEnumerator Wait()
        {
            isFinished = false;
            var popup =  FUEController.fueInProgress.popup;
            popup.onComplete += () => isFinished = true;
            yield return new WaitUntil(() => isFinished);
        }
    }

}
