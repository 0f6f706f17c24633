/*
 * A cutscene condition that is true only while the named building exists and its current skin
 * equals buildingCurrentSkin. Update recomputes _state from the live location data on every call.
 */
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Building")]
    public class BuildingCurrentSkinNode : ConditionNode
    {
        public string buildingName;
        public string buildingCurrentSkin;

        /// <summary>
        /// A missing building gives false whatever skin is expected.
        /// </summary>
        public override void Update()
        {
            Building block = GameController.Instance.Locations.GetBuildingByName(buildingName);

            if (block == null)
            {
                _state = false;
                return;
            }

            _state = block.CurrentSkin == buildingCurrentSkin;
        }
    }
}
