/*
 * Condition on how long the player was away. Each Update stores whether GameController's absence
 * time in minutes lies between minabsencetime and maxabsencetime, both ends inclusive, and
 * GetState returns that stored value.
 */
using System;
using System.Xml;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    class ActionConditionAbsenceTime : ActionConditionBase
    {
        public int minAbsenceTime;
        public int maxAbsenceTime;

        public override void Update()
        {
            // For example, min 60 and max 120 give true for 60, 90 or 120 minutes and false for
            // 121. If the XML omits maxabsencetime it stays 0, so only an absence of 0 minutes can
            // pass.
            _state = MonoSingleton<GameController>.Instance.AbsenceTimeInMinutes >= minAbsenceTime && MonoSingleton<GameController>.Instance.AbsenceTimeInMinutes <= maxAbsenceTime;
        }
        public override bool GetState()
        {
            return base.GetState();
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
                        case "minabsencetime":
                            // Convert.ToInt32 throws on non-integer text; the catch logs the
                            // message and ReadXml returns false.
                            minAbsenceTime = Convert.ToInt32(value);
                            break;
                        case "maxabsencetime":
                            maxAbsenceTime = Convert.ToInt32(value);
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
