/*
 * Asks the clicked slot to remove its hidden object; unlike the other actions here, it does not
 * set Ischanged.
 */
using UnityEngine;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Creator;
namespace Match3Engine.Creator
{
    // Удаляет спрятанный объект из слота
    public class RemoveGnomeAction : BaseCreatorAction
    {

        public RemoveGnomeAction() { }
        public override void DoAction(CreatorSlot slot)
        {
            slot.RemoveHiddenObject();
        }
    }
}
