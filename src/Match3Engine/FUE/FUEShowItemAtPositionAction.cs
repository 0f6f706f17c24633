/*
 * Tutorial step that highlights the slot at the grid coordinates given by data.GetPosition,
 * masking it and showing the popup before finishing on a click.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEShowItemAtPositionAction : FUEPowerupAction
    {
        [SerializeField]
        protected FUESearchSlotItemStepData data;

        [SerializeField]
        protected FUEWaitUntilClickCondition condition;

        
        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();
            
            float scale = data.GetScale();
            
            Vector2 slotPosition = data.GetPosition();
            
            // The position is matched exactly against each slot's x and y, so (3, 4) selects the
            // slot with x 3 and y 4. If none matches, no mask or popup is shown and centerSlot is
            // left as it was.
            Slot slot = FieldAssistant.main.allSlots.Find(x => x.x == slotPosition.x && x.y == slotPosition.y);

            if (slot)
            {
                centerSlot = new SceneSlot(slot);

                ShowMask(data.maskProperties,
                    centerSlot.SlotPosition, 0, 1f, 2 * scale, scale, 1f);

                ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey,
                    data.popupAdditionalIcons);
            }

            yield break;
        }

        public override FUEBaseStepData GetActionData() => data;

        public override FUECondition GetActionFinishCondition() => condition;
    }
}
