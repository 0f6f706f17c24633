/*
 * Chest part variant that reports the chest available once its current level is above zero.
 */
using Assets.Scripts.Cutscene;
using Match3Engine.Abilities;
using UnityEngine;


namespace Chests
{
    [NodeGroup("Chests")]
    public class ChestAdditionalPart : ChestPart
    {
        public override bool IsChestAvailable
        {
            get 
            {
                return CurrentLevel > 0;
            }
        }
    }
}
