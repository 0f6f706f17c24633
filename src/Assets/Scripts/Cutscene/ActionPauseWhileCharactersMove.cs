/*
 * Holds the cutscene until a listed set of characters have all stopped moving. The names come from
 * XML through ReadXml or from the node's list. Start resolves each name against the game's
 * character table, and Update polls their movement controllers each frame, calling Finish when
 * none is moving.
 */
using UnityEngine;
using CharacterSystem;
using System.Collections.Generic;
using System;

namespace Assets.Scripts.Cutscene
{
	using Assets.Scripts.Quests;

	internal class ActionPauseWhileCharactersMove : ActionBase
	{
		public List<string> CharactersNames = new List<string>();
		private List<BaseCharacter> _characters = new List<BaseCharacter>();
		private float _endTime;

		public override void Start()
		{
			base.Start();
			
			var gc = MonoSingleton<GameController>.Instance;
			Dictionary<string, BaseCharacter> characters = gc.GetAllCharacters();
			foreach (var characterName in CharactersNames) {
				_characters.Add(characters[characterName]);
			}

			Debug.LogWarning("characters:" + _characters.Count);
		}

		public override void Finish()
		{
			base.Finish();
			Debug.LogWarning("All Chars finish move");
		}

		public override void Update()
		{
			foreach (BaseCharacter character in _characters) {
				// A character with no movement controller counts as still moving, so it keeps the
				// action waiting.
				if (character.MovementController == null || character.MovementController.IsMoving) {
					return;
				}
			}
			Finish();
		}

		public override bool ReadXml(System.Xml.XmlReader subtree, Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			string name = string.Empty;
			string value = string.Empty;
			try {
				subtree.MoveToContent();
				// Each element's value is taken from the node read right after its start tag.
				// Every charactersNames element appends one name; other elements are only logged.
				while (subtree.Read()) {
					if (subtree.NodeType != System.Xml.XmlNodeType.Element) {
						continue;
					}
					name = subtree.Name;
					subtree.Read();
					value = subtree.Value;
					switch (name) {
						case "charactersNames":
							CharactersNames.Add(value);
							break;
						default:
							UnityEngine.Debug.LogErrorFormat("Unknown parameter: {0}:{1}", name, value);
							break;
					}
				}
				return true;
			}
			catch (System.Exception h) {
				Debug.LogError(h.Message);
				Debug.LogErrorFormat("{0} {1}", name, value);
			}
			return false;
		}
	}
}
