/*
 * Points the tutorial step at a steel plate, preferring one at level 2 and falling back to any
 * with a level above zero.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEFindSteelPlateAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            var steel = FieldAssistant.main.GetCachedItems(typeof(SteelPlate));
            if (steel == null)
                return null;

            // There are two passes over the cache. With levels [1, 2] the second plate wins;
            // plates at level 0 or without a slot are never returned.
            foreach (SteelPlate item in steel)
            {
                if (item.level == 2 && item.slot != null)
                {
                    return item.slot;
                }
            }
            
            foreach (SteelPlate item in steel)
            {
                if (item.level > 0 && item.slot != null)
                {
                    return item.slot;
                }
            }

            return null;
        }
    }
}
