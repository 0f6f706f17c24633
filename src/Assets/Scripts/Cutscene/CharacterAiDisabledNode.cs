/*
 * Checks a named character's AI on each Update: with IsDisabled true it passes while the AI is not
 * running, and the base GetState returns that stored result.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Character")]
    public class CharacterAiDisabledNode : ConditionNode
    {
        public string CharacterName;
        public bool IsDisabled = true;

        public override void Update()
        {            
            var character = GameController.Instance.GetCharacterByName(CharacterName, false);
            // A missing character gives false for both values of IsDisabled.
            _state = character != null && character.CharacterAI.AiIsRunning != IsDisabled;
        }
    }
}
