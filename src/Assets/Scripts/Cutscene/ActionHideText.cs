/*
 * Cutscene action that hides the character dialogue bubble and panel, then completes once the
 * window's dialogue animation stops playing. Start fetches the dialogue window and starts hiding,
 * and Update polls the animation. ForceFinish fetches the window itself and hides it only when it
 * is fully open. ReadXml reads just donotwaitforfinish.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionHideText : ActionBase
    {
        private UICharacterDialogueWindow _dialogueWindow;

        public override void Start()
        {
            base.Start();
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.DialogueBubble.Hide();
            _dialogueWindow.HideDialoguePanel(false);
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            // Fetched again here so this works even when Start never ran and _dialogueWindow is
            // still null.
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            if (_dialogueWindow.IsWindowCompletelyOpen())
            {
                _dialogueWindow.DialogueBubble.Hide();
                _dialogueWindow.HideDialoguePanel(false);
            }
        }

        public override void Update()
        {
            // Completion follows the animation, so the action stays running while the hide
            // animation plays and finishes on the first Update after it stops.
            if(! _dialogueWindow.dialogueAnimation.IsAnimationPlaying())
                Finish();
        }

        private bool IsDialogueWindowOpened()
        {
            return _dialogueWindow.IsWindowVisible();
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);

            var localName = string.Empty;
            var value = string.Empty;

            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;

                    localName = subtree.Name;

                    subtree.Read();
                    value = subtree.Value;

                    switch (localName)
                    {
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                // This logs the reader's position at the time of the error, not the localName and
                // value captured above.
                Debug.LogErrorFormat("{0} {1}", subtree.Name, subtree.Value);
            }
            return false;
        }
    }
}
