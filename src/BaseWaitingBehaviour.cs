/*
 * Animator state behaviour that counts down waitingTime seconds after the state is entered, then
 * calls the overridable Action once, or again every waitingTime seconds when loop is set.
 */
using System;
using UnityEngine;


public class BaseWaitingBehaviour : StateMachineBehaviour
{
    public float waitingTime = 10f;
    public bool loop = false;

    protected float m_Time;
    protected bool m_Finished;

    public virtual void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

    /// <summary>
    /// Resets the countdown; it runs on every state entry and after each looped Action, so
    /// re-entering the state restarts the wait.
    /// </summary>
    private void Start()
    {
        m_Time = waitingTime;
        m_Finished = false;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Start();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (m_Finished) return;

        m_Time -= Time.deltaTime;

        if (m_Time <= 0)
        {
            Action(animator, stateInfo, layerIndex);
            if (loop)
            {
                Start();
            }
            else
            {
                m_Finished = true;
            }
        }
    }
}
