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
			// The base Start has already issued the move; the lookup and move here run a second
			// time.
			base.Start();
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
