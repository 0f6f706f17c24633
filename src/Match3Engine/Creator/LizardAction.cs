/*
 * Places or removes a lizard hole under a field slot in the level editor. DoAction maps the add,
 * remove or toggle mode to a target state for SetLizard. SetLizard reads the slot's children for
 * an existing LizardHole. It then either builds a new one from the content pool using the lizardId
 * and lizardPlus fields, or destroys the one that is present.
 */
using UnityEngine;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Создает или убирает ящериц на поле
    /// </summary>
    public class LizardAction : BaseCreatorAction
    { 
        public CreatorActionType creatorActionType;

        /// <summary>
        /// Chooses the prefab and is copied into the hole's color; any negative value loads the
        /// Lizard0 prefab, and exactly -1 gives a black tint.
        /// </summary>
        public int lizardId; 
        public bool lizardPlus; 
        public LizardAction()
        { }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            bool hasLizard = slot.Slot.GetComponentInChildren<LizardHole>() != null; 
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    Debug.Log("Toogle action, hasLizard " + hasLizard + " "); 
                    SetLizard(!hasLizard, slot);
                    break;
                case CreatorActionType.Add:
                    Debug.Log("Add action");
                    SetLizard(true, slot);
                    break;
                case CreatorActionType.Remove:
                    Debug.Log("Remove action");
                    SetLizard(false, slot);
                    break;
            }
        }

        /// <summary>
        /// Устанавливает или убирает ящерицу с поля
        /// </summary>
        public void SetLizard(bool value, CreatorSlot slot)
        {
            Slot targetSlot = slot.Slot;
            bool hasLizard = targetSlot.GetComponentInChildren<LizardHole>() != null;
            Debug.Log("Set lizard,  value" + value + ", hasLizard " + hasLizard + " ");
            // Устанавливаем на поле
            if (value)
            {
                if (hasLizard) { return; }
                Debug.Log("Put lizard ");
                // With lizardId 2 this requests Lizard2 and names the object Lizard2_4x1 for a
                // slot at x 4, y 1; with -1 it requests Lizard0.
                GameObject lizard = ContentAssistant.main.GetItem("Lizard" + (lizardId < 0 ? "0" : lizardId + string.Empty));
                lizard.transform.position = targetSlot.transform.position;
                lizard.name = "Lizard" + (lizardId < 0 ? "0" : lizardId + string.Empty) + "_" + slot.Slot.x + "x" + slot.Slot.y;
                lizard.transform.parent = targetSlot.transform;
                // The LizardHole is added at runtime and then fetched back to fill in its slot,
                // colour and plus setting.
                lizard.AddComponent<LizardHole>();
                LizardHole newLizard = lizard.GetComponent<LizardHole>();
                Debug.Log("Slot" + targetSlot);
                newLizard.slot = targetSlot;
                newLizard.color = lizardId;
                newLizard.plus = lizardPlus;
                // Only -1 is tinted black; other ids, including other negative ones, stay white.
                newLizard.gameObject.GetComponent<SpriteRenderer>().color = lizardId != -1 ? Color.white : Color.black;
            }
            else
            {
                Debug.Log("Delete lizard ");
                if (!hasLizard) { return; }
                LizardHole lizard = targetSlot.GetComponentInChildren<LizardHole>();
                if (lizard)
                {
                    GameObject.Destroy(lizard.gameObject);
                }
            }

        }

    }
}
