/*
 * Condition on a quest's completion. Update finds the quest by name in the QuestSystem and stores
 * whether its completion matches isComplete, and GetState returns that result. ReadXml takes the
 * quest name from questid and the expected outcome from iscomplete.
 */
using System;
using System.Xml;
using UnityEngine;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    class ActionConditionCompleteQuest : ActionConditionBase
    {
        public string QuestName;
        public bool isComplete;

        public override void Update()
        {
            var questByName = MonoSingleton<Assets.Scripts.Quests.QuestSystem>.Instance.GetQuestByName(QuestName);

            // An unknown quest name always gives false, even when isComplete is false.
            if (questByName == null)
            {
                _state = false;
                return;
            }

            // The four branches below amount to _state = (isComplete == isQuestComplite). For
            // example, isComplete false with the quest still in progress gives true, and
            // isComplete true with that same quest gives false.
            var isQuestComplite = questByName.Status == Quest.State.Complete;

            if(isComplete && isQuestComplite == true)
            {
                _state = true;
            }
            else if (isComplete && !isQuestComplite)
            {
                _state = false;
                return;
            }
            else if (!isComplete && isQuestComplite == true)
            {
                _state = false;
                return;
            }else if (!isComplete && !isQuestComplite)
            {
                _state = true;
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
                        case "questid":
                            QuestName = value;
                            break;
                        case "iscomplete":
                            isComplete = Convert.ToBoolean(value);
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
