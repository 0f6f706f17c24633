/*
 * Editor action that adds, removes or toggles a Water piece in a clicked cell, treating the cell
 * as wet when the slot has any Water child. After any actual change, SetWater calls Initialize on
 * every Water in FieldAssistant's cache, so existing pieces are reinitialized each time one is
 * added or removed.
 */
using UnityEngine;
using Match3Engine.Creator;
using System.Collections.Generic;

/// <summary>
/// Добавляет\удаляет воду
/// </summary>
namespace Match3Engine.Creator
{
    public class WaterAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            // Water presence is read from the cell.
            bool hasWater = slot.Slot.GetComponentInChildren<Water>() != null;
            

            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    SetWater(!hasWater, slot);
                    break;
                case CreatorActionType.Add:
                    SetWater(true, slot);
                    break;
                case CreatorActionType.Remove:
                    SetWater(false, slot);
                    break;
            }
        }

        public void SetWater(bool value, CreatorSlot slot)
        {
            Slot s = slot.Slot;
            // Whether the cell already holds water decides if adding or removing has any
            // effect.
            bool hasWater = s.GetComponentInChildren<Water>() != null;

            if (value)
            {
                // Adding to a cell that already has water, or removing from a dry one, returns
                // before the reinitialize pass.
                if (hasWater) return;
                GameObject water = ContentAssistant.main.GetItem("Water");
                water.transform.position = s.transform.position;
                water.name = "Water_" + s.x + "x" + s.y;
                water.transform.parent = s.transform;
                Water wt = water.GetComponent<Water>();
                // The new piece gets its slot before the reinitialize pass below runs.
                wt.slot = s;

            }
            else
            {
                if (!hasWater) return;
                Water wt = s.GetComponentInChildren<Water>();
                    // Unity's Destroy takes effect at the end of the frame, so the removed piece
                    // still exists while the loop below runs.
                    if (wt) Destroy(wt.gameObject);                
            }

            foreach(Water wter in FieldAssistant.main.GetCachedItems<Water>())
            {
                wter.Initialize();
            }

        }

    }
}
