/*
 * Turns a named character's AI on or off and finishes at once. Turning it on also unpauses it, so
 * an enabled AI starts acting right away. A missing character or AI is logged as an error and the
 * node just finishes.
 */
using System;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[Serializable][NodeGroup("Character")]
	public class IdleEnableNode : ActionNode
	{
		public string Character;
		public bool enable;

		public IdleEnableNode():base()
		{
		}
		public override void Start(){
			base.Start();

			BaseCharacter character = GameController.Instance.GetCharacterByName(Character);
			if(character == null){
				Debug.LogErrorFormat("ActionIdleEnable: do not found character by name. Name {0}", Character);
				Finish();
				return;
			}

			MainCharacterAI mainCharacterAI = character.CharacterAI;
			if(mainCharacterAI == null){
				Debug.LogErrorFormat("ActionIdleEnable: do not found MainCharacterAI Script on object. Name {0}", Character);
				Finish();
				return;
			}

			mainCharacterAI.Enable(enable);
			if(enable)
				mainCharacterAI.Pause(false);
			
			Finish();
		}

    public override void ForceFinish()
    {
      // Start runs before base.ForceFinish, so skipping the node still applies the enable state.
      Start();
      base.ForceFinish();
    }
  }
}
