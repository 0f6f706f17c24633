/*
 * Character pause condition: true only when the named character exists and its AI pause flag
 * equals IsPaused, so a missing character always gives false.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Character")]
    public class CharacterPausedNode : ConditionNode
    {
        public string CharacterName;
        public bool IsPaused = true;

        public override void Update()
        {            
            var character = GameController.Instance.GetCharacterByName(CharacterName, false);
            _state = character != null && character.CharacterAI.IsPaused == IsPaused;
        }
    }
}
