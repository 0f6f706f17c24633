/*
 * Pauses or resumes a named character's AI, then finishes at once. A missing character or AI logs
 * an error and ends the node without changing anything.
 */
using System;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[Serializable][NodeGroup("Character")]
	public class IdlePauseNode : ActionNode
	{
		public string Character;
		public bool pause;

		public IdlePauseNode():base()
		{
		}
		public override void Start(){
			base.Start();

			BaseCharacter character = GameController.Instance.GetCharacterByName(Character);
			if(character == null){
				Debug.LogErrorFormat("IdlePauseNode: do not found character by name. Name {0}", Character);
				Finish();
				return;
			}

			MainCharacterAI mainCharacterAI = character.CharacterAI;
			if(mainCharacterAI == null){
				Debug.LogErrorFormat("IdlePauseNode: do not found MainCharacterAI Script on object. Name {0}", Character);
				Finish();
				return;
			}

			mainCharacterAI.Pause(pause);
			
			Finish();
		}

		public override void ForceFinish()
		{
			// Skipping still applies the pause state, because Start runs before base.ForceFinish.
			Start();
			base.ForceFinish();
		}
	}
}
