/*
 * Condition on a match-3 level. Update asks GameController for the level under match3Key and
 * match3Type and compares it with LevelCount using CompareType, and GetState returns the stored
 * result. ReadXml reads the level count and the comparison name.
 */
using System;
using System.Xml;
using UnityEngine;
using Assets.Scripts.Cutscene;
using Match3Engine;

namespace Assets.Scripts.Cutscene
{
    class ActionConditionMatch3Level : ActionConditionBase
    {
        public int LevelCount;

        public string match3Key = string.Empty;
        public Match3Type match3Type;

        public CompareType CompareType;

        /// <summary>
        /// The comparisons are written from LevelCount's side: GreaterOrEqual means the current
        /// level is at least LevelCount, and Less means it is below. For example, LevelCount 5 and
        /// a current level of 7 give true for GreaterOrEqual and false for Less. Any other
        /// CompareType value leaves the state unchanged.
        /// </summary>
        public override void Update()
        {
            switch (CompareType)
            {
                case CompareType.Equal:
                    _state = LevelCount == MonoSingleton<GameController>.Instance.GetMatch3Level(match3Key, match3Type);
                    break;
                case CompareType.GreaterOrEqual:
                    _state = LevelCount <= MonoSingleton<GameController>.Instance.GetMatch3Level(match3Key, match3Type);
                    break;
                case CompareType.Less:
                    _state = LevelCount > MonoSingleton<GameController>.Instance.GetMatch3Level(match3Key, match3Type);
                    break;
                default:
                    break;
            }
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
                        case "match3level":
                            LevelCount = int.Parse(value);
                            break;
                        case "comparetype":
                            // Enum.Parse is case-sensitive here and throws on an unknown name,
                            // which ReadXml logs and reports as false.
                            CompareType = (CompareType)Enum.Parse(typeof(CompareType), value);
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
