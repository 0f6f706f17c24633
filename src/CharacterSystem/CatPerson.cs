/*
 * Character type whose Awake, after base setup, takes the MainCharacterAI on the same object as
 * CharacterAI and copies characterName into it.
 */
using UnityEngine;


namespace CharacterSystem
{
    public class CatPerson : BaseCharacter
    {
        GameController _gameController;

        protected override void Awake()
        {
            base.Awake();
            CharacterAI = GetComponent<MainCharacterAI>();
            if (CharacterAI!= null)
                CharacterAI.characterName = characterName;
        }

        void Start()
        {
        }
    
    }
}
