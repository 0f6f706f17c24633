/*
 * Sends several characters to their targets and finishes once all of them have stopped moving.
 * Start looks each name up in the game's character table, skips unknown names and issues a move
 * order; Update polls the collected characters every frame.
 */
using UnityEngine;
using CharacterSystem;
using System.Collections.Generic;

namespace Assets.Scripts.Cutscene
{
	public class ActionGoToCharacters : ActionBase
	{
		public List<GoToCharacterData> characterDatas = new List<GoToCharacterData>();

		private List<BaseCharacter> _characters = new List<BaseCharacter>();

		public override void Start()
		{
			base.Start();
			
			var gc = MonoSingleton<GameController>.Instance;

			Dictionary<string, BaseCharacter> characters = gc.GetAllCharacters();
			foreach (var characterData in characterDatas) {
				if (!characters.ContainsKey(characterData.CharacterName)) {
					continue;
				}
				var character = characters[characterData.CharacterName];
				
				_characters.Add(character);
				character.MovementController.MoveToTarget(characterData.Target, characterData.Speed, characterData.DirectionToLookAfter);
			}
		}

		public override void Update()
		{
			foreach (var character in _characters) {
				if (character == null) {
					continue;
				}

				// Any character still moving, or lacking a movement controller, keeps the action
				// waiting until a later frame; null entries are skipped.
				if (character.MovementController == null || character.MovementController.IsMoving) {
					return;
				}
			}

			Finish();
		}
	}
}
