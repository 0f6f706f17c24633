/*
 * Condition that is true while the QuestSystem's current chapter id equals the chaptername read
 * from XML. Update recomputes it and GetState returns the stored value.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionConditionCurrentChapter : ActionConditionBase
    {
        public string ChapterName;

        public override void Update()
        {
            // String == is ordinal and case-sensitive. If the XML has no chaptername element,
            // ChapterName stays null and matches only a null current chapter id.
            _state = ChapterName == MonoSingleton<QuestSystem>.Instance.CurrentChaperId;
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
                        case "chaptername":
                            ChapterName = value;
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
