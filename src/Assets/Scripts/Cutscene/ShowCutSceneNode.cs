/*
 * Opens the cutscene view through the game UI unless the character dialogue window is already
 * visible, then waits for that dialogue window to report Closed before finishing.
 */
using Assets.Scripts.Quests;
using UnityEngine;
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("CutScene")]
    public class ShowCutSceneNode : ActionNode
    {
        private UICharacterDialogueWindow _dialogueWindow;

        public override void Start()
        {
            base.Start();

            _dialogueWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");

            if (!IsDialogueWindowOpened())
            {
                MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").OpenCutScene();
            }
        }

        /// <summary>
        /// Polled each frame; the node keeps running while the dialogue window is in any state
        /// other than Closed.
        /// </summary>
        public override void Update()
        {
            if (_dialogueWindow.CurrentState == UIBaseWindow.WindowState.Closed)
            {
                Finish();
            }
        }

        private bool IsDialogueWindowOpened()
        {
            return _dialogueWindow.IsWindowVisible();
        }

        private void OnDialogueWindowCallback(PopupCallbackParameters obj)
        {
            
        }
    }
}
