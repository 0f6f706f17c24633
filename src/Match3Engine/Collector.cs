/*
 * An immovable object tied to a slot that needs no setup and reports that slot's chip as its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Core.InputModule.Handlers;

namespace Match3Engine
{
    public class Collector : Immovable
    {
        public Slot slot;

        public override void Initialize()
        {
            
        }

        public override Chip GetChip()
        {
            return slot.GetChip();
        }
    }
}
