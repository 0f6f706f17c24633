/*
 * Fires the configured animator trigger each time the inherited countdown reaches zero.
 */
using System;
using UnityEngine;

public class WaitAndSetTrigger : BaseWaitingBehaviour
{
    public string trigger;

    public override void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.Action(animator, stateInfo, layerIndex);
        animator.SetTrigger(trigger);
    }
}
