/*
 * Existence condition: Update sets the state true when whether the named character is found
 * matches IsExist, so IsExist false passes for an absent character.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Character")]
    [Serializable]
    public class HasCharacterNode : ConditionNode
    {
        public string CharacterName;
        public bool IsExist = true;

        public override void Update()
        {
            var character = GameController.Instance.GetCharacterByName(CharacterName, true);
            bool existState = character != null;
            
            _state = existState == IsExist;
        }
    }
}
