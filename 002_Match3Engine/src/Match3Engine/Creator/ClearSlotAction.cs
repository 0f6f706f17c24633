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
    /// <summary>
    /// Clicking with this action leaves the cell unchanged and does not mark the level as changed.
    /// </summary>
    public class ClearSlotAction : BaseCreatorAction
    {
        public ClearSlotAction() { }

        public override void DoAction(CreatorSlot slot)
        {
            
        }
    }
}
