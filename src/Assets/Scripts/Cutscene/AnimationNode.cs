/*
 * Plays a named animation on a character, or on every animation object found under that name, and
 * keeps the node running until the animation reports its end. Start resolves the name, using the
 * stage owner's renaming when CharacterName is empty, and stores either the character or the list
 * of objects. Update then polls isSetAnimationEnd on whichever one was stored.
 * AnimWithDirectionNode reuses the same fields but loops the animation and handles only a
 * character.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Character")]
	public class AnimationNode : ActionNode {
		public string CharacterName;
		public int DirectionToLook;
		public string Animation;
		public bool PlayInReverse;
		public int PlayCount = 1;
		public float Time;

		/// <summary>
		/// Set when a character is found; while it is non-null, Update watches only this and
		/// ignores animationObjects.
		/// </summary>
		protected CharacterSystem.BaseCharacter character;
		protected List<AnimationObject> animationObjects;

		public override void Start() {
			base.Start();

			var characterName = CharacterName;

			// An empty CharacterName lets the stage's action owner supply a name through the ref
			// argument.
			if(ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName)) {
				ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
			}

			character = GameController.Instance.GetCharacterByName(characterName);

			if(character != null) {
				character.MovementController.SetDirection(DirectionToLook);
				character.AnimController.PlayAnimation(Animation, Time, PlayCount, PlayInReverse);

				// Returns so that animation objects with the same name are not searched or played.
				return;
			}

			animationObjects = new List<AnimationObject>();

			animationObjects = GameController.Instance.GetAnimationObjectByName(characterName);

			// With no matching objects the node finishes at once.
			if(animationObjects.Count > 0) {
				foreach(var a in animationObjects) {
					if(a == null) {
						continue;
					}

					if(a.MovementController) {
						a.MovementController.SetDirection(DirectionToLook);
					}

					if(a.AnimController) {
						a.AnimController.PlayAnimation(Animation, Time, PlayCount, PlayInReverse);
					}
				}
			} else {
				Finish();
			}
		}

		public override void Finish() {
			base.Finish();
		}

		public override void Update() {
			if(character != null) {
				if(character.AnimController.isSetAnimationEnd) {
					Finish();
				}
				return;
			}

			// Finishes only once every object that has an AnimController reports its end; with two
			// objects, one still playing, Update returns early and checks again on the next frame.
			if(animationObjects != null && animationObjects.Count > 0) {
				foreach(var animObj in animationObjects) {
					// Objects without a controller and null entries, skipped in Start, do not block.
					if(animObj != null && animObj.AnimController != null && !animObj.AnimController.isSetAnimationEnd) {
						return;
					}
				}
				Finish();
			} else {
				// A null or empty list means Start found nothing to wait on.
				Finish();
			}
		}
	}

	/// <summary>
	/// Loops the animation (PlayCount 0) and skips base.Start, so the base Start logic never runs
	/// here; the running state is set here instead.
	/// </summary>
	public class AnimWithDirectionNode : AnimationNode {
		public override void Start() {
			// DoNotWaitForFinish chooses RunningDetached over Running.
			CurrentState = DoNotWaitForFinish ? State.RunningDetached : State.Running;

			var characterName = CharacterName;

			if(ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName)) {
				ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
			}

			// The inherited character field is set here so Update can follow the animation.
			character = GameController.Instance.GetCharacterByName(characterName);

			// Animation objects are not searched in this variant; only a character is animated.
			if(character == null) {
				return;
			}

			character.MovementController.SetDirection(DirectionToLook);
			// Always plays with PlayCount 0 and forward, whatever the PlayCount and PlayInReverse
			// fields hold.
			character.AnimController.PlayAnimation(Animation, Time, 0, false);
		}

		public override void Finish() {
			base.Finish();
		}

		public override void Update() {
			if(character == null) {
				return;
			}

			if(character.AnimController.isSetAnimationEnd) {
				Finish();
			}
		}
	}
}
