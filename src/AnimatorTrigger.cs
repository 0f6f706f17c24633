/*
 * Fires a named Animator trigger, but only while the animator's GameObject is active in the
 * hierarchy.
 */
using UnityEngine;

public class AnimatorTrigger : MonoBehaviour
{
    public Animator animator;

    public void SetTrigger(string name)
    {
        if (animator.gameObject.activeInHierarchy)
        {
            animator.SetTrigger(name);
        }
    }
}
