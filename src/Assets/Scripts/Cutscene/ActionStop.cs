/*
 * Turns a character to a direction and stops its movement, finishing in the same call.
 */
using UnityEngine;
using CharacterSystem;

namespace Assets.Scripts.Cutscene
{
	using Assets.Scripts.Quests;

	internal class ActionStop : ActionBase
	{
		public string CharacterName;
		public int DirectionToLookAfter;
		public bool immediate;

		MovementController _characterMoveController;

		public override void Start()
		{
			base.Start();

			// An empty CharacterName may be filled in by the parent stage's owner before the
			// lookup.
			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(this.CharacterName)) {
				ParentStage.ActionOwner.TryRenameCharacterName(ref this.CharacterName);
			}

			BaseCharacter character = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);
			// An unknown character finishes the action at once without touching any movement.
			if(character == null) {
				Finish();
				return;
			}

			_characterMoveController = character.MovementController;
			// immediate selects SetDirectionImmediate instead of SetDirection; in both cases the
			// direction is set before ForceStop.
			if (immediate) {
				_characterMoveController.SetDirectionImmediate(DirectionToLookAfter);
			} else {
				_characterMoveController.SetDirection(DirectionToLookAfter);
			}
			_characterMoveController.ForceStop();
			Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
		}
	}
}
