/*
 * Decides the condition by scanning the current chapter's current-day available quests for an id
 * equal to NextQuestName, which ReadXml fills from a "nextquestname" element. ReadXml must run
 * first, and Update recomputes the state on each call.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Meant to be true when NextQuestName is among today's available quests.
    /// </summary>
    class ActionConditionNextQuest : ActionConditionBase
    {
        public string NextQuestName;
        public bool isComplete;

        public override void Update()
        {
            // The loop stops at the first matching quest, so any match in the list decides the
            // result. An empty list leaves _state unchanged.
            List<Quest> quest = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay().GetAvailableQuests();
            foreach (var item in quest)
            {
                // Resetting inside the loop clears an earlier true whenever the list is non-empty
                // and has no match; with ids ["a","b"] and NextQuestName "b", "a" sets false, then
                // "b" sets true.
                _state = false;
                if(item.Id == NextQuestName)
                {
                    _state = true;
                    break;
                }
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

                    // Stepping one node forward reads the element's text, so an empty element
                    // yields the following node's value.
                    subtree.Read();
                    value = subtree.Value;

                    switch (localName)
                    {
                        case "nextquestname":
                            NextQuestName = value;
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // The error is logged and false returned, keeping any name already read.
                Debug.LogError(e.Message);
            }

            return false;
        }
    }
}
