/*
 * After the base character setup, hands this character's name to a MainCharacterAI on the same
 * object, if one is present.
 */
using UnityEngine;

namespace CharacterSystem
{
    public class PantherPerson : BaseCharacter
    {
        private GameController _gameController;

        protected override void Awake()
        {
            base.Awake();

            CharacterAI = GetComponent<MainCharacterAI>();
            if (CharacterAI != null)
            {
                CharacterAI.characterName = characterName;
            }

        }
    }
}
