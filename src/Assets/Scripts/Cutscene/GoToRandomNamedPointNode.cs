/*
 * Walks a character to a named point picked at random from `points`, avoiding the point it last
 * walked to when there is a choice. The index that picks the point also picks the facing direction
 * from `directions`, with -1 used when no entry exists. The step finishes when the character stops
 * moving, and Finish stops the controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Move")]
	public class GoToRandomNamedPointNode : ActionNode
	{
		public string CharacterName;

		public int DirectionToLookAfter;

		/// <summary>
		/// Holds this run's chosen point and is not saved with the node.
		/// </summary>
		[NonSerialized]
		public string Target;

		protected MovementController _characterMoveController;

		/// <summary>
		/// Matched to `points` by index, so directions[i] is the facing used after reaching
		/// points[i].
		/// </summary>
		public List<int> directions = new List<int>();

		public List<string> points = new List<string>();

		public float Speed;

		public override void Start()
		{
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
			// Random.Range with int arguments excludes the maximum, so the index falls in 0 to
			// Count-1.
			int pointIndex = UnityEngine.Random.Range(0, points.Count);
			// With two or more points, the roll repeats until the point differs from the last
			// target; for example, with points A and B and last target A, it rerolls until index
			// 1. A single point is used even if it was the last target.
			if (points.Count >= 2)
			{
				for (; _characterMoveController.GetLastTargetPointName() == points[pointIndex] || pointIndex >= points.Count; pointIndex = UnityEngine.Random.Range(0, points.Count))
				{
				}
			}
			Target = points[pointIndex];
			// Missing directions default to -1; for example, directions [4] with index 1 gives -1.
			if (directions.Count == 0 || pointIndex >= directions.Count)
			{
				DirectionToLookAfter = -1;
			}
			else
			{
				DirectionToLookAfter = directions[pointIndex];
			}
			_characterMoveController.MoveToTarget(Target, Speed, DirectionToLookAfter, false);
		}

		public override void Finish()
		{
			if (_characterMoveController != null)
			{
				_characterMoveController.Stop();
			}
			base.Finish();
		}

		public override void Update()
		{
			if (_characterMoveController == null || !_characterMoveController.IsMoving)
			{
				Finish();
			}
		}
	}
}
