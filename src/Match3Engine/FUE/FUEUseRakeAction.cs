/*
 * Runs the rake-booster tutorial step: PlayAction blocks every collider and the HUD buttons, shows
 * the popup, the mask over centerSlot and the extra items, then opens only the available slots.
 * GetActionData and GetActionFinishCondition hand the step's data and finish condition to the
 * tutorial system.
 */
using Match3Engine;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine.Events;


namespace Match3Engine.FUE
{
    /// <summary>
    /// Teaches using the rake booster: masks the centre slot and finishes once the booster count
    /// drops.
    /// </summary>
    [NodeGroup(FUEAttribute.ACTION)]
	public class FUEUseRakeAction : FUEBaseSlotAction
    {
        #region Fields ang Properties
        [SerializeField]
        protected FUEWaitUntilBoosterWasteStepData condition;
        #endregion

        #region Methods
        public override IEnumerator PlayAction()
        {
            // Runs before anything below reads centerSlot.
            InitSlots();

            SetAllColliders(false);
            HUDController.DisableButtons();

            float scale = data.GetScale();
            // popupShownPositions must hold at least one entry.
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);
            ShowMask(data.maskProperties, centerSlot.SlotPosition, 0, 1, 2.0f * scale, scale, 1);
            ShowAdditionalItems();
            // Colliders for the available slots are turned on only after the mask and pointer are
            // placed.
            SetAvailColliders(true);
            // Nothing is awaited, so the coroutine finishes in its first frame.
            yield break;
        }
        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();

            // After the base call, each extra item is moved onto the centre slot and its rotation
            // cleared, so every pointer sits on that one slot.
            for (int i = 0; i < additionalItems.Count; i++)
            {
                AdditionalItem item = additionalItems[i];

                item.transform.position = centerSlot.SlotPosition;
                item.transform.localEulerAngles = Vector3.zero;
            }
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }
        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }
        #endregion
    }
}
