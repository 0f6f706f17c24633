/*
 * FUE action that first gives back board and HUD input and lets play go on until energy is
 * collected. Then it disables the HUD buttons and highlights the energy bar with the mask, popup
 * and additional items. It raises SessionAssistant.main.matching while the popup is shown, and the
 * popup's onClose lowers it again. It finishes through a FUEWaitUntilClickCondition.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine.NewFUE
{
    [Assets.Scripts.Cutscene.NodeGroup("Action")]
    public class FUEEnergyBarAction : FUEShowUIAction
    {
        [SerializeField]
        protected FUESearchEnergyBarStepData data;
        [SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            UnityAction onClick = null;
            // Undoes the board lock from the scene setup so the player can earn energy.
            SetAllColliders(true);
            HUDController.EnableButtons();
            bool collectedEnergy = false;
            {
                UnityAction<int> callback = x => { collectedEnergy = true; };
                SessionAssistant.logic.OnCollectEnergy += callback;
                yield return new WaitUntil(() => collectedEnergy);
                // The handler is removed right after the first collection, so it does not outlive
                // the wait.
                SessionAssistant.logic.OnCollectEnergy -= callback;
            }
            HUDController.DisableButtons();

            Vector2 position = data.GetPosition();
            float scale = data.GetScale();

            ShowMask(data.maskProperties, position, 0.0f, 1, scale * 2 , scale, 1);
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            ShowAdditionalItems();

            // Raised here and lowered once by the onClose handler set below.
            SessionAssistant.main.matching++;

            onClick = () =>
            {
                SessionAssistant.main.matching--;
                onClick = null;
            };
            FUEController.fueInProgress.popup.onClose = onClick;
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }
    }
}
