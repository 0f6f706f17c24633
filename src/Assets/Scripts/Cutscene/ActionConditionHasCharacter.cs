/*
 * Condition that is true when a character with the given name exists and IsExist is true, or when
 * none exists and IsExist is false.
 */
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    public class ActionConditionHasCharacter : ActionConditionBase
    {
        public string CharacterName;
        public bool IsExist = true;

        public override void Update()
        {
            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);

            bool isExist = character != null;

            _state = isExist == IsExist;
        }
    }

}
