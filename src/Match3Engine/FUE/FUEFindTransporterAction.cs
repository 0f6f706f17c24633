/*
 * Points the tutorial step at the slot of the first cached Transporter that has one.
 */
using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEFindTransporterAction : FUEFindSlotByTypeAction
    {
        protected override Slot GetSlot()
        {
            var transporters = FieldAssistant.main.GetCachedItems<Transporter>();
            // Transporters whose slot is null are passed over; null is returned when none has a
            // slot.
            for(int i = 0; i < transporters.Count; i++)
            {
                var slot = transporters[i].slot;
                if (slot != null)
                    return slot;
            }

            return null;
        }
    }
}
