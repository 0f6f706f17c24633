/*
 * Overrides GetSlot to return the slot of the first cached GroundComposite that has a parentSlot.
 * If the cache is missing or no ground tile has a parentSlot, the result is null.
 */
namespace Match3Engine.FUE
{
    using Assets.Scripts.Cutscene;
    using System.Collections.Generic;
    using UnityEngine;

    [NodeGroup("Action")]
    public class FUEFindEarthAction : FUEFindSlotByTypeAction
    {

        protected override Slot GetSlot()
        {
            List<GroundComposite> grounds = FieldAssistant.main.GetCachedItems<GroundComposite>();

            if (grounds != null)
            {
                for (int i = 0; i < grounds.Count; i++)
                {
                    if (grounds[i].parentSlot != null)
                    {
                        return grounds[i].parentSlot.slot;
                    }
                }
            }
            return null;
        }
    }
}
