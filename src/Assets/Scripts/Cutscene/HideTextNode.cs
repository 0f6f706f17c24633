/*
 * Hides the dialogue bubble and dialogue panel and finishes once the dialogue window's animation
 * is no longer playing. ForceFinish fetches the window again, so it works even if Start never ran,
 * and only hides the panel when the window is completely open.
 */
using System;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	public class HideTextNode : ActionNode
	{
		private UICharacterDialogueWindow _dialogueWindow;

		public HideTextNode():base()
		{
		}
		public override void Start()
		{
			base.Start();
			_dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
			_dialogueWindow.DialogueBubble.Hide();
			_dialogueWindow.HideDialoguePanel(false);
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			_dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
			// hide panel only when it is opened 
			if (_dialogueWindow.IsWindowCompletelyOpen())
			{
				_dialogueWindow.DialogueBubble.Hide();
				_dialogueWindow.HideDialoguePanel(false);
			}
		}

		public override void Update()
		{
			// Depends on the window cached in Start; the hide animation started there decides when
			// the node ends.
			if (!_dialogueWindow.dialogueAnimation.IsAnimationPlaying())
			{
				this.Finish();
			}
		}

		private bool IsDialogueWindowOpened()
		{
			return _dialogueWindow.IsWindowVisible();
		}
	}
}
