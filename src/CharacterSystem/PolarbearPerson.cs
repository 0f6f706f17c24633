/*
 * After the base character setup, copies this character's name into a MainCharacterAI on the same
 * object, if that component is present.
 */
using UnityEngine;

namespace CharacterSystem
{
    public class PolarbearPerson : BaseCharacter
    {
        private GameController _gameController;

        protected override void Awake()
        {
            base.Awake();

            CharacterAI = GetComponent<MainCharacterAI>();
            if(CharacterAI != null)
            {
                CharacterAI.characterName = characterName;
            }
            
        }
    }
}
