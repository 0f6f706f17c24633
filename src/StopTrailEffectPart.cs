/*
 * An effect part whose Stop sets the trail's time to the given duration.
 */
using UnityEngine;

public class StopTrailEffectPart : EffectPart
{
    public TrailRenderer trailRenderer;

    public override void Stop(float duration)
    {
        trailRenderer.time = duration;
    }

    public override void Play(float duration)
    {
    }
}
