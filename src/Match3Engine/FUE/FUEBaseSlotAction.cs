/*
 * Base for steps tied to board slots. InitSlots turns the coordinates stored in data into
 * SceneSlot wrappers for a center slot, a neighbouring slot and the slots the player may use. The
 * other helpers read those fields to toggle colliders, find the swap midpoint and orient an arrow,
 * so InitSlots must run before them.
 */
namespace Match3Engine.FUE
{
    using System.Collections.Generic;
    using UnityEngine;

    public abstract class FUEBaseSlotAction : FUEAction
    {
        [SerializeField]
        protected FUESlotStepData data;

        protected SceneSlot centerSlot;

        protected SceneSlot nearSlot;

        protected List<SceneSlot> availSlots;

        protected virtual Slot FindSlot(Vector2 position)
        {
            // Compares slot x and y exactly against the vector; when nothing matches, Find returns
            // null.
            return FieldAssistant.main.allSlots.Find(slot => slot.x == position.x &&
                slot.y == position.y);
        }

        protected virtual void InitSlots()
        {
            Slot mainSlot = FindSlot(data.centerSlot);

            Slot additionalSlot = FindSlot(data.nearSlot);

            // The center and near slots are wrapped even when they are not found, but missing
            // avail slots are skipped.
            centerSlot = new SceneSlot(mainSlot);

            nearSlot = new SceneSlot(additionalSlot);

            availSlots = new List<SceneSlot>();

            for (int i = 0; i < data.availSlots.Count; i++)
            {
                Slot availSlot = FindSlot(data.availSlots[i]);

                if (availSlot)
                {
                    SceneSlot understudy = new SceneSlot(availSlot);

                    availSlots.Add(understudy);
                }
            }
        }

        protected virtual void SetAvailColliders(bool state)
        {
            for (int i = 0; i < availSlots.Count; i++)
            {
                availSlots[i].Collider.enabled = state;
            }
        }

        protected virtual Vector3 GetCenterOfSwap()
        {
            // Gives the midpoint of the two slots; for example, positions (1, 2) and (1, 3) give
            // (1, 2.5).
            return (centerSlot.SlotPosition + nearSlot.SlotPosition) * 0.5f;
        }

        protected virtual Vector3 GetArrowRotation()
        {
            // Slots in different rows give 90 degrees and slots in the same row give 0. If either
            // slot is missing, the result falls back to 90.
            if (!centerSlot.Slot || !nearSlot.Slot)
            {
                return new Vector3(0, 0, 90);
            }
            else
            {
                return centerSlot.Slot.y != nearSlot.Slot.y ? new Vector3(0f, 0f, 90f) : new Vector3(0f, 0f, 0f);
            }
        }
    }
}
