/*
 * Sets or clears a boolean animation parameter on a named character, or on every active animation
 * object with that name, and finishes at once. Start first runs AnimationNode.Start, so the target
 * is also looked up and played there, then applies the bool. ForceFinish applies the bool only
 * when it clears the flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Character")]
	public class BoolAnimationNode : AnimationNode {
		public bool IsPlayAnimation;

		public override void Start() {
			base.Start();

			PlayBoolAnimation();

			Finish();
		}

		public override void ForceFinish() {
			base.ForceFinish();

			// On a forced finish only a clearing call (IsPlayAnimation false) is applied again; a
			// true flag is not set when the node is skipped.
			if(!IsPlayAnimation) {
				PlayBoolAnimation();
            }
        }

		private void PlayBoolAnimation() {
		    // Any exception is logged with the character, animation, stage and quest, so Start
		    // still goes on to Finish.
		    try
		    {
		        var characterName = CharacterName;

		        // An empty CharacterName lets the stage's action owner supply the name.
		        if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
		        {
		            ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
		        }

		        var character = GameController.Instance.GetCharacterByName(characterName);

		        if (character != null) {
		            character.MovementController.SetDirection(DirectionToLook);
		            character.AnimController.PlayBoolAnimation(Animation, IsPlayAnimation);
		        }
		        else {
		            animationObjects = new List<AnimationObject>();

		            animationObjects = GameController.Instance.GetAnimationObjectByName(characterName);

		            if (animationObjects.Count > 0) {
		                foreach (var a in animationObjects) {
		                    if (a == null) {
		                        continue;
		                    }

		                    // Unlike AnimationNode, this skips inactive or disabled objects.
		                    if (!a.isActiveAndEnabled) {
		                        continue;
		                    }

		                    if (a.MovementController) {
		                        a.MovementController.SetDirection(DirectionToLook);
		                    }

		                    if (a.AnimController) {
		                        a.AnimController.PlayBoolAnimation(Animation, IsPlayAnimation);
		                    }
		                }
		            }
		        }
		    }
		    catch (Exception e)
		    {
		        Debug.LogException(e);
		        Debug.LogError($"CharacterName:{CharacterName} Animation:{Animation} "+
		                       $"ParentStage:{ParentStage?.Name ?? "null"} "+
		                       $"ParentQuest:{ParentQuest?.Id ?? "null"}");
		    }
		}
	}
}
