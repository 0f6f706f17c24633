/*
 * Plays one portrait dialogue line. Start makes the dialogue object active with the chosen sprite,
 * opens the cutscene view and dialogue panel when needed, shows the text from the Dialogues sheet
 * and turns the speaker's talking animation on. Update offers the accept button once the text
 * animation stops, and the click calls Finish, which makes the object passive and stops talking.
 * ForceFinish stops talking but leaves the dialogue object active.
 */
using UnityEngine;
using System;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Character")]
    public class ShowSuperText : ActionNode
    {
        public string characterName;
        public string text;
        public DialogueNamePosition namePosition;
        [CharacterDialogueName]
        public string dialogueObjectName;
        public string spriteName;
        /// <summary>
        /// Passed to SetDirection both when talking starts and when it stops, so the speaker faces
        /// this way throughout.
        /// </summary>
        public int directionToLook = -1;
        private UICharacterDialogueWindow _dialogueWindow;

        public override void Start()
        {
            base.Start();

            _dialogueWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.ChangeDialogueSprite(dialogueObjectName, DialogueGameObjectSpriteType.Default, spriteName);
            _dialogueWindow.PlayDialogueAnimation(dialogueObjectName, DialogueObjectActionType.MakeActive);

            if (!(IsDialogueWindowOpened() == true))
            {
                MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").OpenCutScene();
            }

            if (IsDialoguePanelShown() != true)
            {
                _dialogueWindow.ShowDialoguePanel();
            }

            _dialogueWindow.ShowDialogText(characterName, text, namePosition, "Dialogues");

            PlayBoolAnimation();
        }

        public override void Update()
        {
            // Returns early until both the window and its text animation exist.
            if (_dialogueWindow == null || _dialogueWindow.dialogueAnimation == null)
            {
                return;
            }

            if (_dialogueWindow.dialogueAnimation.IsAnimationPlaying() == false)
            {
                // Runs every frame while the animation is stopped, so ShowAcceptButton gets the
                // same callback repeatedly until the node finishes.
                _dialogueWindow.ShowAcceptButton(OnAcceptButtonClick);
            }
        }

        public override void Finish()
        {
            _dialogueWindow.PlayDialogueAnimation(dialogueObjectName, DialogueObjectActionType.MakePassive);

            base.Finish();

            StopBoolAnimation();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();

            StopBoolAnimation();
        }

        private bool IsDialogueWindowOpened()
        {
            return _dialogueWindow.IsWindowVisible();
        }

        private bool IsDialoguePanelShown()
        {
            return _dialogueWindow.IsDialoguePanelShown;
        }

        private void PlayBoolAnimation()
        {
            // characterName is used as is here, with no stage owner renaming.
            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
            if (character != null)
            {
                character.MovementController.SetDirection(directionToLook);
                // The animator bool name is the character name plus Talking; a character named Fox
                // uses FoxTalking.
                character.AnimController.PlayBoolAnimation(characterName + "Talking", true);
            }
        }

        private void StopBoolAnimation()
        {
            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
            if (character != null)
            {
                character.MovementController.SetDirection(directionToLook);
                character.AnimController.PlayBoolAnimation(characterName + "Talking", false);
            }
        }

        private void OnAcceptButtonClick()
        {
            Finish();
        }
    }
}
