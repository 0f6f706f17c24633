using System;

namespace Assets.Scripts.Cutscene
{
	/// <summary>
	/// Variant of GoToNode that does not create missing characters.
	/// </summary>
	[Serializable]
	[NodeGroup("Move")]
	public class GoToPointNode : GoToNode
	{
		public override void Start()
		{
			// GoToNode.Start would create a missing character and issue the move, so only the
			// state is set here, as ActionNode.Start sets it.
			CurrentState = DoNotWaitForFinish ? State.RunningDetached : State.Running;
			string characterName = CharacterName;
			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
			{
				ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
			}
			CharacterSystem.BaseCharacter characterByName = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName, true);
			if (characterByName == null)
			{
				Finish();
				return;
			}
			_characterMoveController = characterByName.MovementController;
			_characterMoveController.MoveToTarget(Target, Speed, DirectionToLookAfter, false);
		}

		public override void Update()
		{
			// Update assumes a controller was set.
			if (!_characterMoveController.IsMoving)
			{
				Finish();
			}
		}
	}
}
