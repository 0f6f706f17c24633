/*
 * Building condition refreshed in Update. A customizable building counts as built, and the state
 * is true when that built status matches isBuilded; an unknown building name keeps the previous
 * state.
 */
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Building")]
    public class BuildingCompliteNode : ConditionNode
    {
        public string buildingName;
        public bool isBuilded = true;

        public override void Update()
        {
            Building building = GameController.Instance.Locations.GetBuildingByName(buildingName);

            if (building != null)
                _state = (building.IsCustomizable() || building.IsBuilded()) == isBuilded;
        }
    }
}
