using UnityEngine;

/// <summary>
/// Defines custom behaviour that TigerPerson character should do
/// </summary>
namespace CharacterSystem 
{
    public class TigerPerson : BaseCharacter
    {
        GameController _gameController;

        protected override void Awake()
        {
            base.Awake();
            // Takes the AI from the same GameObject and gives it this character's name. A missing
            // MainCharacterAI is skipped.
            CharacterAI = GetComponent<MainCharacterAI>();
            if (CharacterAI != null)
            {
                CharacterAI.characterName = this.characterName;
            }

        }
    }
}
