/*
 * Places or clears a burn point on one editor slot according to the chosen add, remove or toggle
 * mode, keeping the slot's isBurnPoint flag and its visual burn point object in step.
 */
using UnityEngine;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Создает или убирает точки горения на поле
    /// </summary>
    public class BurnPointAction : BaseCreatorAction
    {

        public CreatorActionType creatorActionType;
        public BurnPointAction()
        { }

        public override void DoAction(CreatorSlot slot)
        {
            // Slots that are not part of the field are skipped before the field is flagged as
            // changed, so clicking on them leaves Ischanged untouched.
            if (!slot.exist)
            {
                return;
            }
            CreatorFieldAssistant.main.Ischanged = true;
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    slot.isBurnPoint = !slot.isBurnPoint;
                    if (slot.isBurnPoint)
                    {
                        // Destroying first means a toggle that turns the point on never leaves a
                        // second burn point object beside an old one.
                        slot.DestroyBurnPoint();
                        slot.CreateBurnPoint();
                    }
                    else
                    {
                        slot.DestroyBurnPoint();
                    }
                    break;
                case CreatorActionType.Add:
                    slot.isBurnPoint = true;
                    slot.CreateBurnPoint();

                    break;
                case CreatorActionType.Remove:
                    slot.isBurnPoint = false;
                    slot.DestroyBurnPoint();

                    break;
            }
        }
    }
}
