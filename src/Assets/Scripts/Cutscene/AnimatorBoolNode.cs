/*
 * Checks whether a named animator bool parameter equals Value, first on a character and otherwise
 * on an animation object with that name, storing the result in _state on each Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Cutscene
{
    using CharacterSystem;

    [Serializable]
    [NodeGroup("Character")]
    public class AnimatorBoolNode : ConditionNode
    {
        public string CharacterName;
        public string Animation;
        public bool Value;
        private BaseCharacter character;
        
        public override void Update()
        {
            var charName = CharacterName;
            // Only an empty name is handed to the stage owner for renaming; a set name is used as
            // is.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref charName);
            }

            character = MonoSingleton<GameController>.Instance.GetCharacterByName(charName);

            if (character != null)
            {
                this._state = character.AnimController.Animator.GetBool(Animation) == Value;
            }
            else
            {
                var animationObject = new List<AnimationObject>();
                animationObject = MonoSingleton<GameController>.Instance.GetAnimationObjectByName(charName);
                // With no character and no object found, _state keeps its previous value; only the
                // first object is checked.
                if (animationObject.Count > 0)
                {
                    this._state = animationObject[0].AnimController.Animator.GetBool(Animation) == Value;
                }
            }
        }
    }
}
