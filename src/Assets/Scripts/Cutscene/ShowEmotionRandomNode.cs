/*
 * Picks one emotion effect at random from emotionsList, spawns it on a character and finishes
 * after Duration seconds, or at once when Duration is zero or less.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Cutscene
{

    [Serializable]
    [NodeGroup("Character")]
    public class ShowEmotionRandomNode : ActionNode
    {
        public string CharacterName;
        public List<string> emotionsList;
        public float Duration;
        private float _endTime;

        public override void Start()
        {
            base.Start();

            _endTime = Time.time + Duration;

            var charName = CharacterName;
            // The int overload of Range excludes the upper bound, so three entries give index 0, 1
            // or 2; emotionsList must hold at least one entry.
            var rnd = UnityEngine.Random.Range(0, this.emotionsList.Count);
            var effect = this.emotionsList[rnd];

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
