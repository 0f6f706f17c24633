/*
 * Base for condition nodes: Update is an empty hook for refreshing _state, and GetState returns
 * that cached value unless a subclass overrides it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class ConditionNode : Node
    {
        protected bool _state;

        [NonSerialized]
        public ActionStage ParentStage;

        public virtual void Update()
        {
        }

        public virtual bool GetState()
        {
            return _state;
        }
    }
}
