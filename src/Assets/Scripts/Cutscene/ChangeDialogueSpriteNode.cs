/*
 * Swaps the sprite of one object in the character dialogue window, selected by object name, sprite
 * type and sprite name. The step finishes inside Start without waiting.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	public class ChangeDialogueSpriteNode : ActionNode
	{
		[CharacterDialogueName]
		public string dialogueObjectName;

		public string spriteName;

		public DialogueGameObjectSpriteType spriteType;

		private UICharacterDialogueWindow _dialogueWindow;

		public override void Start()
		{
			base.Start();
			_dialogueWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
			_dialogueWindow.ChangeDialogueSprite(dialogueObjectName, spriteType, spriteName);
			Finish();
		}
	}
}
