/*
 * In Awake, after base setup, uses the sibling MainCharacterAI as CharacterAI and passes it
 * characterName.
 */
using UnityEngine;


namespace CharacterSystem
{
    public class GiraffePerson : BaseCharacter
    {
        GameController _gameController;

        protected override void Awake()
        {
            base.Awake();
            CharacterAI = GetComponent<MainCharacterAI>();
            if (CharacterAI!= null)
                CharacterAI.characterName = characterName;
        }
    }
}
