/*
 * Declares a creator action for clearing a slot whose DoAction override makes no change to the
 * slot it receives.
 */
using UnityEngine;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class ClearSlotAction : BaseCreatorAction
    {
        public ClearSlotAction() { }

        public override void DoAction(CreatorSlot slot)
        {
            
        }
    }
}
