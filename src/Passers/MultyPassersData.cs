/*
 * Passer type that first creates the character named additionalCharacterName at its own weighted
 * spawn point, with its AI disabled, and then spawns the main character. Only the base spawn
 * decides the returned result and character.
 */
using UnityEngine;
using Passers;
using CharacterSystem;

namespace Passers
{
    [CreateAssetMenu(menuName = "Passers/MultyPassersData")]
    public class MultyPassersData : PassersData
    {
        public string additionalCharacterName;

        public override bool TrySpawnCharacter(out BaseCharacter character)
        {
            BaseCharacter additionalCharacter;
            GameController.Instance.CreateCharacterInScene(additionalCharacterName, Vector3.zero, Vector3.zero, out additionalCharacter, true);
            if (additionalCharacter != null)
            {
                additionalCharacter.SetPosition(additionalCharacter.MovementController.pathfinder.GetNamedPointPosition(GetRandomSpawnPosition().name));
                additionalCharacter.CharacterAI.IsEnabled = false;
            }
            return base.TrySpawnCharacter(out character);
        }
    }
}
