/*
 * Shows a bubble of icons beside a character for Duration seconds. Start resolves the character,
 * opens the bubble through the game UI and records the end time; Update finishes once that time
 * passes, and Finish or ForceFinish hides and drops the bubble.
 */
using UnityEngine;
using System;
using System.Linq;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Character")]
    public class ShowBubbleIconsNode : ActionNode
    {
        public string CharacterName;
        public float Duration;
        /// <summary>
        /// Joins the icons' string forms with single spaces; two icons whose strings are A and B
        /// give "A B", the text the bubble receives.
        /// </summary>
        public string Icons
        {
            get { return string.Join(" ", System.Array.ConvertAll(icons, e => e.ToString())); }
        }

        public Icon[] icons;
        private float _endTime;
        private UIBubble bubble;

        public override void Start()
        {
            base.Start();

            // A bubble left from an earlier run of this node is hidden before a new one is shown.
            if(bubble) bubble.Hide();

            var charName = CharacterName;
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref charName);
            }

            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(charName);

            _endTime = Time.time + Duration;

            MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").bubbles.ShowBubble<UIIconsBubble>(character, Icons, out bubble, UIBubbles.ShowSide.Right);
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
            // Ends on the first Update after Time.time passes the end time; a Duration of zero or
            // less ends on the next Update.
            if (_endTime < Time.time)
            {
                Finish();
            }
        }
    }
}
