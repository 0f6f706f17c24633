/*
 * Step that lets the player play freely until the energy bar holds some energy, then blocks the
 * HUD buttons and shows the mask and popup. It raises SessionAssistant.main.matching while the
 * popup is up and lowers it again when the popup closes.
 */
namespace Match3Engine.FUE
{
    using Assets.Scripts.Cutscene;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    [NodeGroup("Action")]
    public class FUEEnergyBarAction : FUEShowUIAction
    {
        [SerializeField]
        protected FUESearchEnergyBarStepData data;

        [SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            SetAllColliders(true);

            HUDController.EnableButtons();

            // Colliders and buttons stay on until the energy fill amount is no longer zero.
            yield return new WaitUntil(() => SessionAssistant.logic.EnergyFillAmount != 0);

            HUDController.DisableButtons();

            Vector2 position = data.GetPosition();

            float scale = data.GetScale();

            ShowMask(data.maskProperties, position, 0, 1, scale * 2, scale, 1);

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);

            ShowAdditionalItems();

            SessionAssistant.main.matching++;

            UnityAction onClick = () =>
            {
                SessionAssistant.main.matching--;
                onClick = null;
            };

            // Assigning onClose replaces any handler set earlier and pairs this decrement with the
            // increment above.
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
