/*
 * FUE action with no step data and an empty PlayAction: it hides hints and disables HUD buttons
 * but leaves the board playable, and it ends after the wait time of its
 * FUEWaitForSecondsCondition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public class FUELockExitAction : FUEAction
    {
        [SerializeField]
        protected FUEWaitForSecondsCondition condition;

        public override FUEBaseStepData GetActionData()
        {
            return null;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }

        public override IEnumerator PlayAction()
        {
            yield break;
        }

        /// <summary>
        /// Unlike the base, colliders are turned on, so only the HUD is locked.
        /// </summary>
        public override void SetSceneBeforAction()
        {
            SetAllColliders(true);
            SessionAssistant.main.showHint = false;
            HUDController.DisableButtons();
        }
    }
}
