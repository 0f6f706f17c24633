using UnityEngine;
using DG.Tweening;
using Zenject;
using Match3Engine;
using Match3Manage.StageContent;
using Match3Content;
using Match3Engine.Adds;
using Match3Engine.Creator;
namespace Match3Engine.Creator
{
    // Удаляет спрятанный объект из слота
    public class RemoveGnomeAction : BaseCreatorAction
    {

        public RemoveGnomeAction() { }
        public override void DoAction(CreatorSlot slot)
        {
            // This action does not set Ischanged, unlike the other slot actions.
            slot.RemoveHiddenObject();
        }
    }
}
