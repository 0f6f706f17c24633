/*
 * Character that, in Awake, fetches its MainCharacterAI component and copies its own character
 * name into it; Start caches the scene's GameController.
 */
using UnityEngine;

namespace CharacterSystem
{
    public class AlicePerson : BaseCharacter
    {
        private GameController _gameController;

        protected override void Awake()
        {
            base.Awake();
            CharacterAI = GetComponent<MainCharacterAI>();
            CharacterAI.characterName = characterName;
        }
        
        private void Start()
        {
            _gameController = FindObjectOfType<GameController>();
        }
    }
}
