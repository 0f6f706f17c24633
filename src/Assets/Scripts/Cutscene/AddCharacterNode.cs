/*
 * Creates a named character in the scene at a set position during a cutscene, optionally turns it
 * to a start direction, and registers it in the storage cache. Start creates it and finishes in
 * one pass; ForceFinish creates it as well.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Character")]
	public class AddCharacterNode : ActionNode {
		public string characterName;
		public float positionx;
		public float positiony;
		public float positionUp;
        public bool applyStartDirection;
        [Tooltip("-1 - current\n0 - S\n1 - SW\n2 - W\n3 - NW\n4 - N\n5 - NE\n6 - E\n7 - SE")]
        public int startDirection;
		[Tooltip("Immediate rotate to startDirection")]
		public bool immediate;

		/// <summary>
		/// The world position is (positionx, positionUp, positiony), so positiony lies on the Z
		/// axis.
		/// </summary>
		public Vector3 characterPosition => new Vector3(positionx, positionUp, positiony);

		public override void Start() {
			base.Start();
			AddCharacter();
			Finish();
        }

        public override void ForceFinish() {
			base.ForceFinish();
			AddCharacter();
        }

        private void AddCharacter() {
			GameController.Instance.CreateCharacterInScene(characterName, characterPosition, Vector3.zero, true);
			var character = GameController.Instance.GetCharacterByName(characterName);
			if(character == null)
				return;

            // Turning the GameObject off and on again re-runs Unity's OnDisable and OnEnable
            // callbacks on the fetched character.
            character.gameObject.SetActive(false);
			character.gameObject.SetActive(true);
			var ai = character.CharacterAI;
			// The AI is paused and waypoints are ignored only while the action manager reports it
			// is running, so a character added outside a running sequence keeps its AI.
			if(ai != null && ActionManager.Instance.IsRunning) {
			    ai.Pause(true);
			    character.MovementController.SetIgnoreWaypoints(true);
            }

			// When applyStartDirection is false, startDirection and immediate are ignored;
			// immediate picks an instant turn over SetDirection.
			if(applyStartDirection) {
				if(immediate)
					character.MovementController.SetDirectionImmediate(startDirection);
				else
					character.MovementController.SetDirection(startDirection);
			}

			StorageController.Instance.AddCharactersInCache(character);
		}
	}
}
