/*
 * Turns a named character to one of eight compass directions, or keeps the current one, either
 * instantly or through the movement controller's normal turn. The node finishes right away in
 * Start. ForceFinish applies the turn too, so a skipped node still leaves the character facing the
 * configured way.
 */
using System;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [Serializable][NodeGroup("Character")]
    public class SetDirectionNode : ActionNode
    {
        public string characterName;

        [Tooltip("-1 - current\n0 - S\n1 - SW\n2 - W\n3 - NW\n4 - N\n5 - NE\n6 - E\n7 - SE")]
        public int direction;
        [Tooltip("Immediate rotate to direction")]
        public bool immediate;

        public SetDirectionNode():base() { }
		public override void Start()
		{
			base.Start();
			this.RotateCharacter();
            this.Finish();
		}

	    public override void ForceFinish()
	    {
	        base.ForceFinish();
	        this.RotateCharacter();
	    }

	    private void RotateCharacter()
		{
			var character = GameController.Instance.GetCharacterByName(characterName);
		    // Unity's implicit bool check also treats a destroyed character as missing; the turn
		    // is skipped with a warning and the node still finishes.
		    if (!character)
		    {
                Debug.LogWarning("Not find character for set directions:" + characterName);
		        return;
		    }

		    if (immediate)
		    {
		        character.MovementController.SetDirectionImmediate(direction);
		    }
		    else
		    {
		        character.MovementController.SetDirection(direction);
		    }
		}
	}
}
