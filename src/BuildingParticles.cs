using UnityEngine;


/// <summary>
/// Used to attach particle system to the building
/// </summary>
public class BuildingParticles : MonoBehaviour {
	public ParticleSystem[] particles;
	/// <summary>
	/// Starts every assigned system each time the object is enabled, skipping empty slots.
	/// </summary>
	public void OnEnable()
	{
		for (int i = 0; i < this.particles.Length; i++)
		{
			ParticleSystem particleSystem = this.particles[i];
			if (particleSystem)
			{
				particleSystem.Play();
			}
		}
	}
}
