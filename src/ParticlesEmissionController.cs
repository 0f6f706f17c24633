/*
 * Animation-event handler that restarts one particle system, chosen by the event's int parameter.
 */
using UnityEngine;

public class ParticlesEmissionController : MonoBehaviour {

    public int intParam;
    public ParticleSystem[] particles;
    public bool includeChildren = true;

    #region Method handler for the animation

    public void AnimationHandler(AnimationEvent animationEvent)
    {
        intParam = animationEvent.intParameter;

        // Only indexes below the array length restart a system, e.g. 2 with three systems restarts
        // the third.
        if (intParam < particles.Length)
        {
            var particle = particles[intParam];
            // Stop then Play restarts the effect from its beginning, including children when
            // includeChildren is set.
            particle.Stop(includeChildren);
            particle.Play(includeChildren);
        }
    }

    #endregion

}
