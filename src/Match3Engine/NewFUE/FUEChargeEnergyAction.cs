/*
 * Variant of the energy-bar action that skips the wait for collected energy. After a 0.7 second
 * pause with HUD buttons disabled, it shows the mask, popup and additional items at the energy
 * bar, and keeps matching raised until the popup closes.
 */
using Assets.Scripts.Cutscene;
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEChargeEnergyAction : FUEEnergyBarAction
    {
        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();
            yield return new WaitForSeconds(0.7f);
            // Raises matching while the hint shows; closing the popup lowers it again.
            SessionAssistant.main.matching++;

            Vector2 position = data.GetPosition();
            float scale = data.GetScale();

            // The mask fades in while shrinking from twice the target scale to the target scale
            // over one second.
            ShowMask(data.maskProperties, position, 0.0f, 1, scale * 2, scale, 1);
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            ShowAdditionalItems();
            FUEController.fueInProgress.popup.onClose = () => SessionAssistant.main.matching--;

            yield break;
        }
    }
}
