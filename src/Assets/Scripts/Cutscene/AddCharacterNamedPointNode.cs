/*
 * Action that spawns the named character, moves it to a named pathfinding point and can turn it to
 * a set direction, then finishes at once. ForceFinish does the same placement, so a skipped node
 * still puts the character in place.
 */
using System;
using Culling;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Character")]
    public class AddCharacterNamedPointNode : ActionNode
    {
        public string characterName;
        public string pointName;
        public bool applyStartDirection;
        [Tooltip("-1 - current\n0 - S\n1 - SW\n2 - W\n3 - NW\n4 - N\n5 - NE\n6 - E\n7 - SE")]
        public int startDirection;
        [Tooltip("Immediate rotate to startDirection")]
        public bool immediate;

		public AddCharacterNamedPointNode()
		{
		}

        public override void Start()
        {
            base.Start();
            AddCharacter();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            AddCharacter();
        }

        void AddCharacter()
        {
            // The character is created at the origin, then looked up and moved; if the lookup
            // returns null, the rest is skipped.
            GameController.Instance.CreateCharacterInScene(characterName,Vector3.zero,Vector3.zero,true);
            var character = GameController.Instance.GetCharacterByName(characterName,true);
            if (character == null)
            {
                return;
            }
            
            var point = character.MovementController.pathfinder.GetNamedPointPosition(pointName);
            character.SetPosition(point);
            // Deactivating and reactivating runs the object's OnDisable and OnEnable handlers
            // again after the move.
            character.gameObject.SetActive(false);
            character.gameObject.SetActive(true);


            var ai = character.CharacterAI;
            if (ai != null)
            {
                // The AI is paused only while ActionManager is running; outside a queue, the AI
                // keeps control.
                if (ActionManager.Instance.IsRunning)
                {
                    ai.Pause(true);
                    character.MovementController.SetIgnoreWaypoints(true);
                }
            }

            if (applyStartDirection)
            {
                if (immediate)
                    character.MovementController.SetDirectionImmediate(startDirection);
                else
                    character.MovementController.SetDirection(startDirection);
            }
            
            Core.StorageController.Instance.AddCharactersInCache(character);
        }
    }
}
