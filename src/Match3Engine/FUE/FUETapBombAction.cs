/*
 * Tutorial step that teaches a swap on a few highlighted slots. After InitSlots, input and
 * colliders stay locked until the board can finish. Popup, mask and items are then shown on the
 * centre slot and input is unlocked. Only the available slots get colliders back, and the swap
 * checker allows swaps only between chips in those slots.
 */
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine.Events;


namespace Match3Engine.FUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUETapBombAction : FUEMatchSlotsAction
    {
        #region Methods
        public override IEnumerator PlayAction()
        {
            InitSlots();

            SetAllColliders(false);
            HUDController.DisableButtons();

            ControlAssistant.LockInput();
            // Input stays locked while the board settles, so no move can be made before the hints
            // appear.
            yield return new WaitUntil(() => SessionAssistant.main.CanIFinish());

            float scale = data.GetScale();
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);
            ShowMask(data.maskProperties, centerSlot.SlotPosition, 0, 1, 2.0f * scale, scale, 1);
            ShowAdditionalItems();

            ControlAssistant.UnlockInput();

            SetAvailColliders(true);
            AnimationAssistant.main.SwapChecker = delegate (Chip a, Chip b) {
                SceneSlot slotA = availSlots.Find((SceneSlot x) => x.Slot.GetChip() == a);
                SceneSlot slotB = availSlots.Find((SceneSlot x) => x.Slot.GetChip() == b);

                // Both chips must be found in availSlots and still be live objects; a swap
                // involving any other chip is refused.
                return slotA != null && slotB != null && slotA.Slot.GetChip() && slotB.Slot.GetChip();
            };
            yield break;
        }

        /// <summary>
        /// Each item is moved onto the centre slot and its rotation is cleared.
        /// </summary>
        protected void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();

            for (int i = 0; i < additionalItems.Count; i++)
            {
                AdditionalItem item = additionalItems[i];

                item.transform.position = centerSlot.SlotPosition;
                item.transform.localEulerAngles = Vector3.zero;
            }
        }
        #endregion
    }
}
