/*
 * Base tutorial step that waits for play to start, asks GetSlot for a target, masks that slot and
 * shows a popup on the side away from it. It then enables the slot's collider so the slot can be
 * clicked. Subclasses override only GetSlot, or PlayAction when the mask needs extra setup first.
 * The serialized data and condition are handed out through GetActionData and
 * GetActionFinishCondition.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEFindSlotByTypeAction : FUEPowerupAction
    {
        [SerializeField]
        protected FUESearchByChipStepData data;

        [SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            // GetSlot reads the field, so it runs only after the session reports isPlaying.
            if (!SessionAssistant.main.isPlaying)
            {
                yield return new WaitUntil(() => SessionAssistant.main.isPlaying);
            }

            Slot slot = GetSlot();

            centerSlot = new SceneSlot(slot);

            Vector3 position = centerSlot.SlotPosition;
            float scale = data.GetScale();
            
            ShowMask(data.maskProperties,
                position, 0, 1f, 2 * scale, scale, 1f);
            
            Vector2 popupPosition = data.popupShownPositions[0],
                popupHidePosition = data.popupHidePositions;

            if (centerSlot.Slot)
            {
                popupPosition = GetNewPosition(popupPosition);
                // The hidden position takes the shown x, so the two positions differ only in y.
                popupHidePosition.x = popupPosition.x;
                
                ShowPopup(popupPosition, popupHidePosition, data.popupTextKey, data.popupAdditionalIcons);
            }
            
            // The highlighted slot's collider is switched on so the slot can receive clicks.
            if (centerSlot.Collider != null)
                centerSlot.Collider.enabled = true;
        }

        public override FUEBaseStepData GetActionData() => data;

        public override FUECondition GetActionFinishCondition() => condition;

        /// <summary>
        /// Finds nothing here; each subclass supplies its own search.
        /// </summary>
        protected virtual Slot GetSlot()
        {
            return null;
        }

        /// <summary>
        /// Mirrors the popup offset away from the slot's quadrant. For a slot at (1.5, 2), an
        /// offset of (100, 200) becomes (-100, -200). For a slot at (-1, 2) it becomes (100, -200).
        /// Slots with x at or below zero and y at or below zero keep the offset unchanged.
        /// </summary>
        protected virtual Vector3 GetNewPosition(Vector3 newPos)
        {
            Vector3 slotPos = centerSlot.SlotPosition;

            if (slotPos.x > 0 && slotPos.y > 0)
            {
                newPos.x = newPos.x * -1;
                newPos.y = newPos.y * -1;
            }
            else if (slotPos.x > 0 && slotPos.y < 0)
            {
                newPos.x = newPos.x * -1;
            }
            else if (slotPos.x < 0 && slotPos.y > 0)
            {
                newPos.y = newPos.y * -1;
            }
            else if (slotPos.x == 0 && slotPos.y > 0)
            {
                newPos.y = newPos.y * -1;
            }
            else if (slotPos.y == 0 && slotPos.x > 0)
            {
                newPos.x = newPos.x * -1;
            }

            return newPos;
        }
    }
}
