/*
 * Settings asset keyed by event pack: SetCondition finds the ActionIdleNode whose stageName equals
 * the pack's Id and appends that node's non-null conditions to the pack's Conditions list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/EventPackSettings")]
public class EventPackSettings : ScriptableObject, IStagesContainer
{
    [XmlElement("")]
    public List<ActionIdleNode> stage = new List<ActionIdleNode>();

    public void SetCondition(EventPack pack)
    {
        ActionIdleNode node = stage.Find(x => x.stageName == pack.Id);
        // An unmatched Id logs an error and leaves the pack's conditions untouched.
        if (node == null)
        {
            Debug.LogError("Not found eventPack");
            return;
        }

        List<ConditionNode> conditions = node.condition;
        // Existing pack conditions are kept, so calling this twice for one pack adds each
        // condition again.
        for (int i = 0; i < conditions.Count; i++)
        {
            ConditionNode conditionNode = conditions[i];
            if (conditionNode != null)
            {
                pack.Conditions.Add(conditionNode);
            }
        }
    }

    public void GetActionStages(ref List<ActionStage> stages)
    {
    }

    public ActionStage GetStageByName(string stageName)
    {
        return null;
    }
}
