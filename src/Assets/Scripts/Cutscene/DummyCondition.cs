/*
 * Fixed condition: Update copies the serialized state flag into _state, and GetState returns that
 * value unchanged.
 */
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class DummyCondition : ConditionNode
    {
        public bool state;
        
        public override void Update()
        {
            _state = state;
        }

        public override bool GetState()
        {
            return base.GetState();
        }
    }
}
