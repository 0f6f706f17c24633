/*
 * Stops a character and turns it to DirectionToLookAfter, instantly or through the normal turn,
 * then finishes within the same Start call. A missing character ends the node without changes.
 */
using Assets.Scripts.Quests;
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Move")]
    public class StopNode : ActionNode
    {
        public string CharacterName;
        public int DirectionToLookAfter;
        public bool Immediate;

        private MovementController _characterMoveController;

        public override void Start()
        {
            base.Start();

            var charName = CharacterName;

            // Only an empty CharacterName is offered to the stage owner for renaming.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref charName);
            }

            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(charName);
            if (character == null)
            {
                Finish();
                return;
            }

            _characterMoveController = character.MovementController;

            if (Immediate)
            {
                _characterMoveController.SetDirectionImmediate(DirectionToLookAfter);
            }
            else
            {
                _characterMoveController.SetDirection(DirectionToLookAfter);
            }

            _characterMoveController.ForceStop();

            Finish();
        }
    }   
}
