/*
 * Shows a line of text in the character dialogue window, opening the cutscene view and dialogue
 * panel when needed, and finishes once the text animation stops. The subclass passes its own sheet
 * name in place of Dialogues.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Character")]
    public class ShowTextNode : ActionNode
    {
        public string CharacterName;
        public string Text;
        public string DialogueId;
        public DialogueNamePosition NamePosition;
        protected UICharacterDialogueWindow _dialogueWindow;

        public override void Start()
        {
            base.Start();

            _dialogueWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");

            if (!(IsDialogueWindowOpened() == true))
            {
                MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").OpenCutScene();
            }

            if (IsDialoguePanelShown() != true)
            {
                _dialogueWindow.ShowDialoguePanel();
            }

            // Dialogues is the sheet name ShowDialogText receives here.
            _dialogueWindow.ShowDialogText(CharacterName, Text, NamePosition, "Dialogues");
        }

        public override void Update()
        {
            // No player input is awaited: the node ends on the first Update where the animation is
            // not playing.
            if (_dialogueWindow.dialogueAnimation.IsAnimationPlaying() == false)
            {
                Finish();
            }
        }

        protected bool IsDialogueWindowOpened()
        {
            return _dialogueWindow.IsWindowVisible();
        }

        protected bool IsDialoguePanelShown()
        {
            return _dialogueWindow.IsDialoguePanelShown;
        }
    }

    [Serializable]
    [NodeGroup("Character")]
    public class ShowTextNodeWithLocalization : ShowTextNode
    {
        /// <summary>
        /// Passed to ShowDialogText in place of Dialogues.
        /// </summary>
        public string sheetTitle;

        /// <summary>
        /// base.Start has already shown the text with Dialogues; this repeats the window checks and
        /// calls ShowDialogText again with sheetTitle.
        /// </summary>
        public override void Start()
        {
            base.Start();

            _dialogueWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");

            if (!(IsDialogueWindowOpened() == true))
            {
                MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").OpenCutScene();
            }

            if (IsDialoguePanelShown() != true)
            {
                _dialogueWindow.ShowDialoguePanel();
            }

            _dialogueWindow.ShowDialogText(CharacterName, Text, NamePosition, sheetTitle);
        }
    }
}
