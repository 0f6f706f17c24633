/*
 * Skin condition set in Update. It looks up the named character, compares the name of its current
 * skin with SkinName, and matches that result against Exists.
 */
using System;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Quest")]
    [Serializable]
    public class CharacterSkinConditionNode : ConditionNode
    {
        public string CharacterName;
        public string SkinName;
        public bool Exists;

        public override void Update()
        {
            var character = GameController.Instance.GetCharacterByName(CharacterName, true);
            // A missing character is only logged, and _state keeps whatever value it held before.
            if (character == null)
            {
                Debug.LogFormat("Character {0} null", CharacterName);
                return;
            }

            var skin = character.skinManager.GetCurrentSkin();
            // With Exists false, this is true when the current skin does not match.
            _state = (skin.name == SkinName) == Exists;
        }
    }
}
