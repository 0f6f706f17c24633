/*
 * Holds a cutscene for Duration seconds of game time or, with WaitForAnyKey, until the dialogue
 * window's accept button is clicked.
 */
using System;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	public class PauseNode : ActionNode
	{
		public float Duration;
		public bool WaitForAnyKey;

		private float _endTime;

		public PauseNode():base()
		{
		}
		public override void Start()
		{
			base.Start();
		    if (WaitForAnyKey)
		    {
		        var dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
		        dialogueWindow.ShowAcceptButton(OnAcceptButtonClick);
            } else {
				// For example, starting at Time.time 10 with Duration 2 sets 12, and the node ends
				// on the first Update after 12.
				_endTime = Time.time + Duration;
			}
		}

		public override void Update()
		{
			// In key mode only OnAcceptButtonClick can finish the node.
			if(WaitForAnyKey) return;
			// check whether pause should be finished
			if (_endTime < Time.time)
			{
				this.Finish();
			}
		}

	    private void OnAcceptButtonClick()
	    {
            Finish();
	    }
	}
}
