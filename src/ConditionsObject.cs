/*
 * Composite condition that evaluates its child conditions by the chosen Comparison. StatePredicate
 * calls each child's Update before its GetState. The list methods stop early, so children after
 * the deciding one are not refreshed.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/ConditionsObject")]
public class ConditionsObject : ConditionNode
{
    public enum Comparison
    {
        TrueForAll,
        TrueForAny,
        FalseForAll,
        FalseForAny,
    }

    public Comparison comparison;
    
    [Expanded]
    public List<ConditionNode> conditions = new List<ConditionNode>();

    public override bool GetState()
    {
        // Example for children true and false: TrueForAll gives false, TrueForAny true,
        // FalseForAny false and FalseForAll true. With no children, TrueForAll and FalseForAny
        // give true and the others give false.
        switch (comparison)
        {
            case Comparison.TrueForAll:
                return conditions.TrueForAll(StatePredicate);
            case Comparison.TrueForAny:
                return conditions.Exists(StatePredicate);
            case Comparison.FalseForAny:
                return !conditions.Exists(StatePredicate);
            case Comparison.FalseForAll:
                return !conditions.TrueForAll(StatePredicate);
            default: 
                return false;
        }
    }

    [ContextMenu("Log Availability")]
    public void LogIsAvailable()
    {
        Debug.Log(GetState());
    }
    
    private bool StatePredicate(ConditionNode condition)
    {            
        condition.Update();
        return condition.GetState();
    }
}
