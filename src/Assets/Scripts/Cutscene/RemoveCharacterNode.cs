/*
 * Removes a character from the scene by name. Start removes it at once and finishes. ForceFinish
 * defers the removal to the end of the frame.
 */
using System;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[Serializable][NodeGroup("Character")]
	public class RemoveCharacterNode : ActionNode
	{
		public string characterName;

	    public RemoveCharacterNode () : base()
		{
		}
		public override void Start()
		{
			base.Start();
		    RemoveCharacter();
		    Finish();
		}

	    public override void ForceFinish()
	    {
	        base.ForceFinish();
	        // The removal waits until the end of the current frame instead of running inside
	        // ForceFinish.
	        InvokeHelper.Invoke(RemoveCharacter, new WaitForEndOfFrame());
	    }

	    private void RemoveCharacter()
	    {
	        // An empty name lets the parent stage's action owner supply one, matching the lookup
	        // other character nodes use.
	        var characterName = this.characterName;
	        if (ParentStage != null && ParentStage.ActionOwner != null)
	            if (string.IsNullOrEmpty(this.characterName))
	                ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
            GameController.Instance.RemoveCharacterFromScene(characterName);
	    }


	}
}
