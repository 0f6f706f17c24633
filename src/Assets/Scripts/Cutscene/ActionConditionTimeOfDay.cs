/*
 * Condition that is true while DateTimeUtils reports the current time as the TimeOfDay read from
 * XML; Update recomputes it and GetState returns the stored value.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionConditionTimeOfDay : ActionConditionBase
    {
        public TimeOfDay timeOfDay;

        public override void Update()
        {
            _state = DateTimeUtils.IsTimeOfDay(timeOfDay);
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
                        case "timeofday":
                            // Enum.Parse matches the name case-sensitively and also accepts a
                            // numeric string; any other text throws, is logged, and makes ReadXml
                            // return false. If the element is absent, timeOfDay keeps the enum's
                            // default value.
                            timeOfDay = (TimeOfDay)Enum.Parse(typeof(TimeOfDay), value);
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
