/*
 * Asset type, creatable from the asset menu, that pairs a list of target names with an IdleObject
 * stage.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [CreateAssetMenu(menuName = "BuildingInteractObject")]
    public class BuildingInteractObject : ScriptableObject
    {
        public string[] targets;
        public IdleObject actionStage;
    }
}
