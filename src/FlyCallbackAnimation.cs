/*
 * Abstract component contract: FlyTo takes a target position and a callback that receives the
 * animation.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class FlyCallbackAnimation : MonoBehaviour
{
    public abstract void FlyTo(Vector3 targetPosition, UnityAction<FlyCallbackAnimation> callbackAction);
}
