/*
 * Plays an animation action on a named object in the character dialogue window. Update polls the
 * window and finishes once that object's animation is no longer playing.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Character")]
	public class DialogueAnimationNode : ActionNode
	{
		[CharacterDialogueName]
		public string dialogueObjectName;

		public DialogueObjectActionType type;

		public string actionValue;

		private UICharacterDialogueWindow _dialogueWindow;

		public override void Start()
		{
			base.Start();
			_dialogueWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
			_dialogueWindow.PlayDialogueAnimation(dialogueObjectName, type, actionValue);
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
			// The check runs every frame, starting with the first Update after Start.
			if (!_dialogueWindow.IsAnimationPlaying(dialogueObjectName))
			{
				Finish();
			}
		}
	}
}
