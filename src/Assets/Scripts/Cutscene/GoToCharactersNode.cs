/*
 * Moves several characters to world points and finishes when all have stopped. Each entry reuses
 * an existing character with that name or spawns a new one at its own target, then issues the
 * move. Update polls the tracked characters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	public class GoToCharacterData
	{
		public string CharacterName;

		public int DirectionToLookAfter;

		public float x;

		public float y;

		public float Speed;

		/// <summary>
		/// x maps to world X and y to world Z; x=2, y=-4 gives (2, 0, -4).
		/// </summary>
		public Vector3 Target
		{
			get
			{
				return new Vector3(x, 0f, y);
			}
		}
	}

	[Serializable]
	[NodeGroup("Move")]
	public class GoToCharactersNode : ActionNode
	{
		public List<GoToCharacterData> characterDatas = new List<GoToCharacterData>();

		private List<CharacterSystem.BaseCharacter> _characters = new List<CharacterSystem.BaseCharacter>();

		public override void Start()
		{
			base.Start();
			_characters.Clear();
			Dictionary<string, CharacterSystem.BaseCharacter> allCharacters = MonoSingleton<GameController>.Instance.GetAllCharacters();
			foreach (GoToCharacterData characterData in characterDatas)
			{
				CharacterSystem.BaseCharacter newCharacter = null;
				if (allCharacters.ContainsKey(characterData.CharacterName))
				{
					newCharacter = allCharacters[characterData.CharacterName];
				}
				else
				{
					// A new character is spawned at its destination, so its move starts where it
					// already stands.
					MonoSingleton<GameController>.Instance.CreateCharacterInScene(characterData.CharacterName, characterData.Target, Vector3.zero, out newCharacter, true);
					if (newCharacter == null)
					{
						// A failed creation is skipped and the character is not tracked.
						continue;
					}
				}
				_characters.Add(newCharacter);
				newCharacter.MovementController.MoveToTarget(characterData.Target, characterData.Speed, characterData.DirectionToLookAfter, false);
			}
		}

		public override void Update()
		{
			foreach (CharacterSystem.BaseCharacter character in _characters)
			{
				// Null entries are ignored.
				if (character == null)
				{
					continue;
				}
				// A missing MovementController or a character still moving makes Update return and
				// wait another frame.
				if (character.MovementController == null || character.MovementController.IsMoving)
				{
					return;
				}
			}
			Finish();
		}
	}
}
