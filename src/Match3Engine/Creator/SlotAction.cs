/*
 * Turns field slots on or off in the level editor, mapping the add, remove or toggle mode onto the
 * slot's SetExist call after marking the field as changed.
 */
using UnityEngine;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Создает или убирает слоты на поле
    /// </summary>
    public class SlotAction : BaseCreatorAction
    { 
        public CreatorActionType creatorActionType;

        public SlotAction()
        { }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    // Toggle flips the slot's current exist flag, so repeated clicks alternate
                    // between on and off.
                    slot.SetExist(!slot.exist);
                    break;
                case CreatorActionType.Add:
                    slot.SetExist(true);
                    break;
                case CreatorActionType.Remove:
                    slot.SetExist(false);
                    break;
            }
        }

    }
}
