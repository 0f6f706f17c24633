/*
 * Tutorial step that plays nothing itself. Before it runs it enables all colliders, turns off
 * hints and disables the HUD buttons, and it finishes on its wait-for-seconds condition.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.FUE
{
    public class FUELockExitAction : FUEAction
    {
        [SerializeField]
        protected FUEWaitForSecondsCondition condition;
        
        public override FUEBaseStepData GetActionData()
        {
            // This step has no step data to report.
            return null;
        }


        public override FUECondition GetActionFinishCondition() => condition;

        public override IEnumerator PlayAction()
        {
            yield break;
        }

        public override void SetSceneBeforAction()
        {
            SetAllColliders(true);
            SessionAssistant.main.showHint = false;
            
            HUDController.DisableButtons();
        }
    }
}
