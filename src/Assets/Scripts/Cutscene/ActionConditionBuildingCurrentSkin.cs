/*
 * Condition that is true when the named building's current skin equals the skin given in the XML.
 * Update does the lookup and comparison, GetState returns the stored result, and ReadXml reads
 * buildingname and buildingcurrentskin.
 */
using System;
using System.Xml;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    class ActionConditionBuildingCurrentSkin : ActionConditionBase
    {
        public string BuildingName;
        public string BuildingCurrentSkin;

        public override void Update()
        {
            var buildingByName = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(BuildingName);

            // A missing building resets the state to false, so a building that disappears after a
            // true result does not keep the condition true.
            if (buildingByName == null)
            {
                _state = false;
                return;
            }

            // String == is ordinal and case-sensitive, so skin names must match exactly, letter
            // case included.
            _state = buildingByName.CurrentSkin == BuildingCurrentSkin;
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
                        case "buildingcurrentskin":
                            BuildingCurrentSkin = value;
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
