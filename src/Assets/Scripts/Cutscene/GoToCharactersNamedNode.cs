/*
 * Moves several characters to named points and finishes when all of them have stopped. Each entry
 * reuses an existing character with that name or spawns a new one. Spawning happens twice: first
 * at the origin so its pathfinder can resolve the named point, then again at that point. Every
 * resolved character is tracked in _characters, and Update polls their movement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	public class GoToCharacterNamedData
	{
		public string CharacterName;

		public int DirectionToLookAfter;

		public string PointName;

		public float Speed;
	}

	[Serializable]
	[NodeGroup("Move")]
	public class GoToCharactersNamedNode : ActionNode
	{
		public List<GoToCharacterNamedData> characterDatas = new List<GoToCharacterNamedData>();

		private List<CharacterSystem.BaseCharacter> _characters = new List<CharacterSystem.BaseCharacter>();

		public override void Start()
		{
			base.Start();
			// Cleared so that a restarted step tracks only the characters from this run.
			_characters.Clear();
			Dictionary<string, CharacterSystem.BaseCharacter> allCharacters = MonoSingleton<GameController>.Instance.GetAllCharacters();
			foreach (GoToCharacterNamedData characterData in characterDatas)
			{
				CharacterSystem.BaseCharacter newCharacter = null;
				if (allCharacters.ContainsKey(characterData.CharacterName))
				{
					newCharacter = allCharacters[characterData.CharacterName];
				}
				else
				{
					// This first creation, at the origin, is used only to reach a pathfinder that
					// can look up the point's position.
					MonoSingleton<GameController>.Instance.CreateCharacterInScene(characterData.CharacterName, Vector3.zero, Vector3.zero, out newCharacter, true);
					if (newCharacter == null)
					{
						// If creation fails, the entry is skipped and not tracked.
						continue;
					}
					Vector3 namedPointPosition = newCharacter.MovementController.pathfinder.GetNamedPointPosition(characterData.PointName);
					// newCharacter now takes the result of the second creation, placed at the
					// named point itself.
					MonoSingleton<GameController>.Instance.CreateCharacterInScene(characterData.CharacterName, namedPointPosition, Vector3.zero, out newCharacter, true);
				}
				_characters.Add(newCharacter);
				newCharacter.MovementController.MoveToTarget(characterData.PointName, characterData.Speed, characterData.DirectionToLookAfter, false);
			}
		}

		public override void Update()
		{
			foreach (CharacterSystem.BaseCharacter character in _characters)
			{
				// Destroyed or missing characters compare equal to null and are ignored.
				if (character == null)
				{
					continue;
				}
				// A character without a MovementController counts as still moving, so the step
				// keeps waiting; with an empty list, Update finishes on its first call.
				if (character.MovementController == null || character.MovementController.IsMoving)
				{
					return;
				}
			}
			Finish();
		}
	}
}
