/*
 * An effect part that stops emission on a particle system and its children while live particles
 * finish, and restarts them on Play.
 */
using UnityEngine;

public class StopParticleEmitterEffectPart : EffectPart
{
    public ParticleSystem particles;

    public override void Stop(float duration)
    {
        particles.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }

    public override void Play(float duration)
    {
        particles.Play(true);
    }
}
