/*
 * Spawns the emotion effect EffectName on a character and finishes after Duration seconds. If no
 * character is found, the effect is skipped but the timer still runs.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Cutscene
{

    [Serializable]
    [NodeGroup("Character")]
    public class ShowEmotionNode : ActionNode
    {
        public string CharacterName;
        public string EffectName;
        public float Duration;
        private float _endTime;

        public override void Start()
        {
            base.Start();

            _endTime = Time.time + Duration;
            
            var charName = CharacterName;
            var effect = EffectName;
            // Only an empty CharacterName is offered to the stage owner for renaming.
            if (ParentStage != null && ParentStage.ActionOwner != null && (string.IsNullOrEmpty(CharacterName)))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref charName);
            }

            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(charName);
            if (character != null)
            {
                character.InstantiateEmotion(effect);
            }
            
            // A Duration of zero or less ends the node right away instead of waiting for Update.
            if (Duration <= 0)
            {
                Finish();
            }
        }
        
        public override void Update()
        {
            if (_endTime < Time.time)
            {
                Finish();
            }
        }
    }
}
