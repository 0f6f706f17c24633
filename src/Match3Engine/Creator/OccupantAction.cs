/*
 * Marks the editor field as changed and lets the clicked slot add an occupant or remove the one
 * already there.
 */
using UnityEngine;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Creator;


namespace Match3Engine.Creator
{
    public class OccupantAction : BaseCreatorAction
    {
        public OccupantAction() { }
        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            slot.AddOrRemoveOccupant();
        }

    }
}
