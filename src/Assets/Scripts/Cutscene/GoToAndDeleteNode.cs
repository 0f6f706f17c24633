/*
 * Sends a character toward a named point or the point (x, 0, y), removes it from the game
 * controller's character cache, and finishes without waiting for arrival. An empty CharacterName
 * lets the stage's action owner supply a name. ForceFinish stops any movement and removes the
 * character from the scene at the end of the frame.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Move")]
	public class GoToAndDeleteNode : ActionNode
	{
		public string CharacterName;

		public int DirectionToLookAfter;

		public string pointName;

		public float x;

		public float y;

		public float Speed;

		/// <summary>
		/// Holds the resolved name, so DestroyObject removes the same character that Start looked
		/// up.
		/// </summary>
		private string characterName;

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
			characterName = CharacterName;
			// The owner is asked only when CharacterName is empty; TryRenameCharacterName may
			// rewrite the local copy through ref.
			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
			{
				ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
			}
			CharacterSystem.BaseCharacter characterByName = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName, true);
			if (characterByName == null)
			{
				UnityEngine.Debug.LogErrorFormat("ActionIdleEnable: do not found character by name. Name {0}, Quest: {1}", characterName, ParentQuest.Id);
				Finish();
				return;
			}
			_characterMoveController = characterByName.MovementController;
			if (_characterMoveController == null)
			{
				UnityEngine.Debug.LogErrorFormat("ActionIdleEnable: do not found _characterMoveController. CharacterName {0}", characterName);
				Finish();
				return;
			}
			// A non-empty pointName takes precedence over the x/y coordinates.
			if (string.IsNullOrEmpty(pointName))
			{
				// -1 is passed as the direction to face afterwards; in GoToNamedPointNode's
				// tooltip, -1 means keep the current direction.
				_characterMoveController.MoveToTarget(Target, Speed, -1, true);
			}
			else
			{
				_characterMoveController.MoveToTarget(pointName, Speed, -1, true);
			}
			MonoSingleton<GameController>.Instance.RemoveCharacterFromCache(characterByName);
			// The step ends here while the character may still be walking.
			Finish();
		}

		public override void ForceFinish()
		{
			if (_characterMoveController != null)
			{
				_characterMoveController.Stop();
			}
			// Removal is deferred until the frame ends, after the Stop call above.
			InvokeHelper.Invoke(DestroyObject, new WaitForEndOfFrame());
			base.ForceFinish();
		}

		public void DestroyObject()
		{
			MonoSingleton<GameController>.Instance.RemoveCharacterFromScene(characterName);
		}
	}
}
