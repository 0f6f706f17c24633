namespace Match3Engine.FUE
{
    using Assets.Scripts.Cutscene;
    using System.Collections;
    using UnityEngine;

    [NodeGroup("Action")]
    public class FUEChargeEnergyAction : FUEEnergyBarAction
    {
        /// <summary>
        /// Waits 0.7 seconds with HUD buttons off, then holds matching with a counter before
        /// showing the energy bar hint; closing the popup releases it.
        /// </summary>
        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();

            yield return new WaitForSeconds(0.7f);

            SessionAssistant.main.matching++;

            Vector2 position = data.GetPosition();

            float scale = data.GetScale();

            ShowMask(data.maskProperties, position, 0, 1, scale * 2, scale, 1);

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);

            ShowAdditionalItems();

            // As in the base step, closing the popup decrements the counter again.
            FUEController.fueInProgress.popup.onClose = () => SessionAssistant.main.matching--;
        }
    }
}
