/*
 * Condition that is true when the named character's current skin is called SkinName and Exists is
 * set. With Exists false it never becomes true, and an unknown character only produces a log line.
 */
namespace Assets.Scripts.Cutscene
{
    public class ActionConditionCharacterSkin : ActionConditionBase
    {
        public string CharacterName;
        public string SkinName;
        public bool Exists;

        public override void Update()
        {
            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);

            if (character == null)
            {
                UnityEngine.Debug.LogFormat("Character {0} null", CharacterName);
                return;
            }

            var skin = character.skinManager.GetCurrentSkin();
            _state = skin.name == SkinName && Exists;
        }
    }

}
