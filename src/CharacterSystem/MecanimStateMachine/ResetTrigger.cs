/*
 * Clears each listed animator trigger once per visit to the state: on entry when onEnter is true,
 * otherwise on exit. Entry and exit never both reset, since each method returns early for the
 * other setting.
 */
using UnityEngine;

namespace CharacterSystem.MecanimStateMachine
{
    public class ResetTrigger : StateMachineBehaviour
    {
        public string[] resetTriggers;
        public bool onEnter = true;
        
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (!onEnter) return;
            foreach (string triggerName in resetTriggers)
            {
                animator.ResetTrigger(triggerName);
            }
        }
        
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (onEnter) return;
            foreach (string triggerName in resetTriggers)
            {
                animator.ResetTrigger(triggerName);
            }
        }
    }
}
