/*
 * Plays a one-shot particle system, and starts or stops a looping one, when its parameterless
 * methods are called.
 */
using UnityEngine;

public class AnimEvent : MonoBehaviour
{
    public ParticleSystem ps;
    public ParticleSystem psLoop;

    private void SetOn()
    {
        ps.Play();
    }

    private void SetOnLoop()
    {
        psLoop.Play();
    }

    private void SetOffLoop()
    {
        psLoop.Stop();
    }

}
