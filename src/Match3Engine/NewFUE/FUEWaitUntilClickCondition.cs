/*
 * Condition that ends when the current FUE popup closes or after time seconds (20 by default),
 * whichever comes first.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public class FUEWaitUntilClickCondition : FUECondition
    {
        [SerializeField]
        protected float time = 20;

        public override IEnumerator Wait()
        {
            isFinished = false;
            var fueController = FUEController.fueInProgress;
            var popup = fueController.popup;
            popup.onClose +=()=> isFinished = true;
            float currentTime = 0;
            yield return new WaitUntil(() =>
            {
                // Elapsed time is summed from Time.deltaTime on each check, so it follows scaled
                // time.
                currentTime += Time.deltaTime;
                return currentTime >= time || isFinished;
            } );
            // Also set when the wait ends by timeout.
            isFinished = true;
        }
    }


}
