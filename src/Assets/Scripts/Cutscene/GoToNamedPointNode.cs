/*
 * Walks one character to a named point and finishes when it stops moving. An empty CharacterName
 * lets the stage's action owner supply the name. Both Finish and ForceFinish stop the movement
 * controller before the base completion.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Move")]
	public class GoToNamedPointNode : ActionNode
	{
		public string CharacterName;

		[Tooltip("-1 - current\n0 - S\n1 - SW\n2 - W\n3 - NW\n4 - N\n5 - NE\n6 - E\n7 - SE")]
		public int DirectionToLookAfter;

		public string pointName;

		public float Speed;

		private MovementController _characterMoveController;

		public override void Start()
		{
			base.Start();
			string characterName = CharacterName;
			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
			{
				// The owner may rewrite the local name through ref.
				ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
			}
			CharacterSystem.BaseCharacter characterByName = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName, true);
			// If no character is found, the controller stays null, so Finish skips Stop.
			if (characterByName == null)
			{
				Finish();
				return;
			}
			_characterMoveController = characterByName.MovementController;
			// The direction follows the tooltip on DirectionToLookAfter.
			_characterMoveController.MoveToTarget(pointName, Speed, DirectionToLookAfter, false);
		}

		public override void Finish()
		{
			if (_characterMoveController != null)
			{
				_characterMoveController.Stop();
			}
			base.Finish();
		}

		public override void ForceFinish()
		{
			if (_characterMoveController != null)
			{
				_characterMoveController.Stop();
			}
			base.ForceFinish();
		}

		public override void Update()
		{
			// A null controller also ends the step, so Update never dereferences it.
			if (_characterMoveController == null || !_characterMoveController.IsMoving)
			{
				Finish();
			}
		}
	}
}
