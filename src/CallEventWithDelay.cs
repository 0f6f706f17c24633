/*
 * Runs CallEvent's enter behaviour after delay seconds through InvokeHelper; the exit behaviour is
 * inherited unchanged.
 */
using UnityEngine;

public class CallEventWithDelay : CallEvent
{
    public float delay;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InvokeHelper.Invoke(() =>
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
        },
        delay, false);
    }
}
