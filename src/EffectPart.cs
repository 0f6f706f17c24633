/*
 * Base for pieces of an effect that can be stopped or played with a duration.
 */
using UnityEngine;

public abstract class EffectPart : MonoBehaviour
{
    public abstract void Stop(float duration);
    public abstract void Play(float duration);
}
