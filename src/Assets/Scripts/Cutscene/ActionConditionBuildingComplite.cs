/*
 * Condition on a building's construction. Update looks the building up by name and stores whether
 * its built status matches IsBuilded, where a customizable building also counts as built. GetState
 * returns the stored result.
 */
using System;
using System.Xml;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    class ActionConditionBuildingComplite : ActionConditionBase
    {
        public string BuildingName;
        /// <summary>
        /// Defaults to true, so the condition asks for a built or customizable building; false
        /// inverts it.
        /// </summary>
        public bool IsBuilded = true;

        public override void Update()
        {
            var buildingByName = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(BuildingName);

            // When no building has that name, _state is left as it was instead of being reset.
            if (buildingByName != null) { _state = (buildingByName.IsCustomizable() || buildingByName.IsBuilded()) == IsBuilded; }
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);

            var localName = string.Empty;
            var value = string.Empty;

            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;

                    localName = subtree.Name;

                    subtree.Read();
                    value = subtree.Value;

                    switch (localName)
                    {
                        case "buildingname":
                            BuildingName = value;
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return false;
        }
    }
}
