/*
 * Base for start and destroy transitions; each method only stores its callback for a subclass to
 * call when its animation finishes.
 */
using UnityEngine;

public abstract class ObjectTransition : MonoBehaviour
{
    protected System.Action m_OnAnimateStartFinish;
    protected System.Action m_OnAnimateDestroyFinish;

    public virtual void AnimateStart(System.Action callback)
    {
        m_OnAnimateStartFinish = callback;
    }

    public virtual void AnimateDestroy(System.Action callback)
    {
        m_OnAnimateDestroyFinish = callback;
    }
}
