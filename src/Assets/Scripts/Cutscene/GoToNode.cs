/*
 * Walks one character to the world point (x, 0, y) and finishes when it stops moving. If no
 * character has the resolved name, one is created at the target first. Finish and ForceFinish both
 * stop the movement controller before completing. The controller is protected, so subclasses such
 * as GoToPointNode reuse it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Move")]
	public class GoToNode : ActionNode
	{
		public string CharacterName;

		public int DirectionToLookAfter;

		public float x;

		public float y;

		public float Speed;

		protected MovementController _characterMoveController;

		public Vector3 Target
		{
			get
			{
				return new Vector3(x, 0f, y);
			}
		}

		public override void Start()
		{
			base.Start();
			string characterName = CharacterName;
			// An empty CharacterName lets the stage's action owner supply the name through ref.
			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
			{
				ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
			}
			CharacterSystem.BaseCharacter characterByName = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName, true);
			if (characterByName == null)
			{
				// A character created here starts at Target, so the move below begins at its own
				// destination.
				MonoSingleton<GameController>.Instance.CreateCharacterInScene(characterName, Target, Vector3.zero, out characterByName, true);
				if (characterByName == null)
				{
					// Creation failed, so the step ends with no controller; Finish then skips
					// Stop.
					Finish();
					return;
				}
			}
			_characterMoveController = characterByName.MovementController;
			_characterMoveController.MoveToTarget(Target, Speed, DirectionToLookAfter, false);
		}

		public override void Finish()
		{
			if (_characterMoveController != null)
			{
				// Stopping here also halts a move that a caller cuts short by calling Finish
				// directly.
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
			// A null controller finishes the step instead of throwing.
			if (_characterMoveController == null || !_characterMoveController.IsMoving)
			{
				Finish();
			}
		}
	}
}
