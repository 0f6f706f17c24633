/*
 * Character whose Awake also looks up a MainCharacterAI and, when one is found, copies its
 * character name into it.
 */
using UnityEngine;

namespace CharacterSystem
{
    public class BirdPerson : BaseCharacter
    {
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
