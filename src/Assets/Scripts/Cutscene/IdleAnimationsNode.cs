/*
 * Adds and removes named action stages on a character's AI in one step and finishes inside Start.
 * Stages in ToAdd are added before those in ToRemove, so a name listed in both ends up removed.
 */
using System;
using System.Collections.Generic;
using CharacterSystem;

namespace Assets.Scripts.Cutscene
{
	[Serializable][NodeGroup("Character")]
	public class IdleAnimationsNode : ActionNode
	{
		public List<string> ToAdd = new List<string>();
		public List<string> ToRemove = new List<string>();
		
		public string Character;

		private float _endTime;

		public IdleAnimationsNode():base()
		{
		}
		public override void Start(){
      base.Start();

      // Set before any work so the stage does not wait on this node.
      DoNotWaitForFinish = true;

      MainCharacterAI mainCharacterAI = GameController.Instance.GetCharacterByName(Character).CharacterAI;
      foreach (var action in ToAdd)
      {
        mainCharacterAI.AddActionStage(action);
      }
      foreach (var action in ToRemove)
      {
        mainCharacterAI.RemoveActionsStage(action);
      }

      Finish();
    }

    public override void ForceFinish()
    {
      base.ForceFinish();

      // Skipping reruns Start, so the stage changes still take effect.
      Start();
    }
  }
}
