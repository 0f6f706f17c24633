/*
 * Condition that is true while GameController's winning streak is at least minvalue; Update
 * recomputes it on each call and GetState returns the stored result.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionConditionWinningStreak : ActionConditionBase
    {
        public int minValue;

        public override void Update()
        {
            // The bound is inclusive: with minValue 2, streaks of 2 and 5 pass and 1 fails.
            // Without a minvalue element it stays 0, so any streak of zero or more passes.
            _state = MonoSingleton<GameController>.Instance.GetWinningStreakValue() >= minValue;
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
                        case "minvalue":
                            // Text that is not an integer throws; the catch logs it and ReadXml
                            // returns false.
                            minValue = Convert.ToInt32(value);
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
