/*
 * Sends a named character walking to one randomly chosen point from a list, then finishes once the
 * character stops moving. Start resolves the character and picks the point and facing. Update
 * polls the movement controller each frame. Finish halts the controller, so ending the node early
 * also stops the walk.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{

	[Serializable]
	[NodeGroup("Move")]
	public class GoToRandomPointNode : ActionNode
	{
		public string CharacterName;
		/// <summary>
		/// Overwritten in Start by the entry of directions at the chosen index whenever directions
		/// is not empty.
		/// </summary>
		public int DirectionToLookAfter;
		public float Speed;

		/// <summary>
		/// Recomputed on every Start, so it is not saved with the node.
		/// </summary>
		[NonSerialized]
		public Vector3 Target;

		/// <summary>
		/// Read by the same index as points, so entry i is the facing used after reaching
		/// points[i].
		/// </summary>
		public List<int> directions = new List<int>();
		public List<Vector3> points = new List<Vector3>();

		private MovementController _characterMoveController;

		public GoToRandomPointNode() : base()
		{
		}

		public override void Start()
		{
			// An empty CharacterName lets the owning stage's action owner supply a name through
			// TryRenameCharacterName; a set name is used as is.
			var characterName = this.CharacterName;
			if (ParentStage != null && ParentStage.ActionOwner != null)
				if (string.IsNullOrEmpty(CharacterName))
					ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);

			var character = GameController.Instance.GetCharacterByName(characterName);

			if (character == null)
			{
				// An unknown character ends the node at once; the controller stays null, so Finish
				// skips Stop and Update would also finish.
				Finish();
				return;
			}

			_characterMoveController = character.MovementController;

			// The int overload of Random.Range excludes its upper bound, so with 3 points the
			// index is 0, 1 or 2.
			int index = UnityEngine.Random.Range(0, points.Count);
			Target = points[index];
			if (directions.Count != 0)
			{
				DirectionToLookAfter = directions[index];
			}
			
			_characterMoveController.MoveToTarget(Target, Speed, DirectionToLookAfter);
		}

		public override void Finish()
		{
			if (_characterMoveController != null)
				_characterMoveController.Stop();

			base.Finish();
		}

		public override void Update()
		{
			if (_characterMoveController == null || !_characterMoveController.IsMoving)
			{
				this.Finish();
			}
		}

	}

}
