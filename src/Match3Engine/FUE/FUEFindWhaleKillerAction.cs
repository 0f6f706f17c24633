/*
 * Points the tutorial step at a WaterNomadChip whose id equals data.idChip, preferring one at
 * stage 2 and falling back to any stage above zero.
 */
using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEFindWhaleKillerAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            var wn = FieldAssistant.main.GetCachedItems(typeof(WaterNomadChip));
            if (wn == null)
                return null;

            foreach (WaterNomadChip item in wn)
            {
                if (item.GetStage() == 2 && item.id == data.idChip && item.parentSlot != null)
                {
                    return item.parentSlot.slot;
                }
            }
            
            // In this second pass, matching chips at stages [1, 3] give the first one. Chips at
            // stage 0, with another id, or without a parent slot are never returned.
            foreach (WaterNomadChip item in wn)
            {
                if (item.GetStage() > 0 && item.id == data.idChip && item.parentSlot != null)
                {
                    return item.parentSlot.slot;
                }
            }

            return null;
        }
    }
}
