/*
 * Shows a localized dialogue bubble beside a character for Duration seconds. Start looks up
 * TextKey in the Phrases sheet, passes it through TextUtils.ReplaceDialogueTextByUserInput, opens
 * the bubble on showSide and records the end time; Update finishes when that time passes, and both
 * finish paths hide the bubble.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Character")]
    public class ShowBubbleTextNode : ActionNode
    {
        public string CharacterName;
        public string TextKey;
        public float Duration;
        public UIBubbles.ShowSide showSide = UIBubbles.ShowSide.Right;
        private float _endTime;
        private UIBubble bubble;

        public override void Start()
        {
            base.Start();

            // A bubble from an earlier run is hidden and cleared first, so only one stays on
            // screen.
            if(bubble)
            {
                bubble.Hide();
                bubble = null;
            }

            _endTime = Time.time + Duration;

            var charName = CharacterName;
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref charName);
            }

            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(charName);
            
            var text = Language.Get(TextKey, "Phrases");
            
            // A missing or empty translation ends the node at once, and no bubble is shown.
            if (string.IsNullOrEmpty(text))
            {
                Finish();
                return;
            }
            
            text = TextUtils.ReplaceDialogueTextByUserInput(text);
            
            MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").bubbles.ShowBubble<UIDialogueBubble>(character, text, out bubble, showSide);
        }

        public override void Finish()
        {
            base.Finish();
            
            if(bubble)
            {
                bubble.Hide();
                bubble = null;
            }
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            
            if (bubble)
            {
                bubble.Hide();
                bubble = null;
            }
        }

        public override void Update()
        {
            // Ends on the first Update after the end time; with Duration 2 started at time 10, the
            // first Update past 12 finishes.
            if (_endTime < Time.time)
            {
                Finish();
            }
        }
    }
}
