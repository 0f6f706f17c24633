/*
 * Custom-data condition: true when calling Contains(id) on the stored custom data's s member gives
 * the same answer as contains.
 */
using System;
using Assets.Scripts.Core;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Other")]
    public class SaveCustomDataCondition : ConditionNode
    {
        public string id;
        public bool contains = true;
        
        public override bool GetState()
        {
            return StorageController.Instance.data.customData.s.Contains(id) == contains;
        }
    }
}
