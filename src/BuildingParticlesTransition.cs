using UnityEngine;

/// <summary>
/// Used to animate a change in the state of the building with particles
/// </summary>
public class BuildingParticlesTransition : BuildingTransitionAnimation
{
	public ParticleSystem targetParticleSystem;
	public override void PlayAnimation()
	{
		// The object is activated before Play. targetParticleSystem must be assigned.
		base.gameObject.SetActive(true);
		this.targetParticleSystem.Play();
	}
}
