/*
 * Base for FUE actions tied to board slots. The serialized FUESlotStepData names a center slot, a
 * near slot and the available slots by grid coordinates. InitSlots resolves these to SceneSlot
 * wrappers, and the other helpers read the fields it sets, so it must run before them. The helpers
 * toggle the available slots' colliders and compute the swap midpoint and arrow rotation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public abstract class FUEBaseSlotAction : FUEAction
    {
        [SerializeField]
        protected FUESlotStepData data;
        protected SceneSlot centerSlot;
        protected SceneSlot nearSlot;
        protected List<SceneSlot> availSlots;

        protected virtual Slot FindSlot(Vector2 position)
        {
            // Matches a slot only when both x and y equal the coordinates exactly; returns null
            // when nothing matches.
            return FieldAssistant.main.allSlots.Find(slot => slot.x == position.x && slot.y == position.y);
        }

        protected virtual void InitSlots()
        {
            Slot centerSlot = FindSlot(data.centerSlot);
            Slot nearSlot = FindSlot(data.nearSlot);

            // Center and near slots are wrapped even when FindSlot returned nothing, while missing
            // available slots are skipped; GetArrowRotation checks for missing wrapped slots.
            this.centerSlot = new SceneSlot(centerSlot);
            this.nearSlot = new SceneSlot(nearSlot);

            availSlots = new List<SceneSlot>();

            for (int i = 0; i < data.availSlots.Count; ++i)
            {
                Slot slot = FindSlot(data.availSlots[i]);

                if (slot)
                {
                    var scSlot = new SceneSlot(slot);
                    availSlots.Add(scSlot);
                }
            }
        }

        protected virtual void SetAvailColliders(bool state)
        {
            for (int i = 0; i < availSlots.Count; ++i)
            {
                availSlots[i].Collider.enabled = state;
            }
        }

        protected virtual Vector3 GetCenterOfSwap()
        {
            return (centerSlot.SlotPosition + nearSlot.SlotPosition) * 0.5f;
        }

        /// <summary>
        /// Gives 90 degrees on z when the two slots lie in different rows or either is missing, and
        /// 0 when they share a row.
        /// </summary>
        protected virtual Vector3 GetArrowRotation()
        {
            if (!centerSlot.Slot || !nearSlot.Slot)
            {
                return new Vector3(0, 0, 90);
            }

            if (centerSlot.Slot.y != nearSlot.Slot.y)
            {
                return new Vector3(0, 0, 90);
            }
            return new Vector3(0, 0, 0);
        }
    }

    [System.Serializable]
    public class FUESlotStepData : FUEWithAdditionalItemsStepData
    {
        public Vector2 centerSlot;
        public Vector2 nearSlot;
        public List<Vector2> availSlots;
    }

}
