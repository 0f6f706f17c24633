/*
 * While the state runs, scales animator playback by the forward parameter relative to baseSpeed,
 * never below normal speed: forward 6 with baseSpeed 3 plays at 2×, and speed returns to 1 on
 * exit.
 */
using UnityEngine;

public class SpeedUpBehaviour : StateMachineBehaviour
{
    public const string FORWARD = "forward";

    public float baseSpeed = 3f;

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float speed = animator.GetFloat(FORWARD);
        if (speed <= baseSpeed)
        {
            speed = baseSpeed;
        }

        animator.speed = speed / baseSpeed;
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.speed = 1;
    }
}
