/*
 * Tutorial step that highlights the first slot holding a portal. It follows the inherited wait,
 * mask, popup and collider flow, but first sets the mask pivot from the portal's id.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine.FUE
{
    public class FUEFindPortalsAction : FUEFindSlotByTypeAction
    {
        public override IEnumerator PlayAction()
        {
            if (!SessionAssistant.main.isPlaying)
            {
                yield return new WaitUntil(() => SessionAssistant.main.isPlaying);
            }

            Slot slot = GetSlot();

            centerSlot = new SceneSlot(slot);

            Vector3 position = centerSlot.SlotPosition;
            float scale = data.GetScale();

            // A negative portal id sets the pivot's y to 1.2 and any other id sets it to -0.2,
            // both outside the 0 to 1 range on opposite sides. GetSlot only returns slots with a
            // portal, so GetPortal is non-null whenever slot is.
            if (slot != null && slot.GetPortal().id < 0)
            {
                // The pivot is written into data.maskProperties itself, so the value stays there
                // after this step.
                data.maskProperties.pivot = new Vector2(0.5f, 1.2f);
            }
            else
            {
                data.maskProperties.pivot = new Vector2(0.5f, -0.2f);
            }
            
            ShowMask(data.maskProperties,
                position, 0, 1f, 2 * scale, scale, 1f);
            
            Vector2 popupPosition = data.popupShownPositions[0],
                popupHidePosition = data.popupHidePositions;

            // The popup is shown only when a slot exists.
            if (centerSlot.Slot)
            {
                popupPosition = GetNewPosition(popupPosition);
                popupHidePosition.x = popupPosition.x;
                
                ShowPopup(popupPosition, popupHidePosition, data.popupTextKey, data.popupAdditionalIcons);
            }

            if (centerSlot.Collider != null)
                centerSlot.Collider.enabled = true;
        }

        /// <summary>
        /// Scans allSlots in order and returns the first slot whose GetPortal is non-null.
        /// </summary>
        protected override Slot GetSlot()
        {
            for (int i = 0; i < FieldAssistant.main.allSlots.Count; i++)
            {
                var slot = FieldAssistant.main.allSlots[i];
                if (slot.GetPortal() != null)
                    return slot;
            }

            return null;
        }
    }
}
