/*
 * Pauses or resumes the cutscene in the dialogue window and finishes at once. With
 * isHideDialoguePanel set, resuming also shows the dialogue panel and pausing hides the cutscene
 * view. ForceFinish repeats the same steps, so changes to one path must be made in the other as
 * well.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("CutScene")]
    public class PauseCutSceneNode : ActionNode
    {
        public bool isPaused;
        public bool isHideDialoguePanel;

        public PauseCutSceneNode() : base()
        {
        }

        public override void Start()
        {
            base.Start();

            var window = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");

            window.PauseCutScene(isPaused);

            if (isHideDialoguePanel)
            {
                // isPaused true hides the cutscene view; false shows the dialogue panel.
                if (!isPaused)
                    window.ShowDialoguePanel();
                else
                    window.HideCutScene();
            }

            Finish();
        }

        public override void ForceFinish()
        {
            var window = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");

            window.PauseCutScene(isPaused);

            if (isHideDialoguePanel)
            {
                if (!isPaused)
                    window.ShowDialoguePanel();
                else
                    window.HideCutScene();
            }

            // The window changes are applied before base.ForceFinish.
            base.ForceFinish();
        }
    }
}
