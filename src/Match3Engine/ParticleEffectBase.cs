using UnityEngine;

namespace Match3Engine
{
	/// <summary>
	/// Effect that removes its own GameObject once the particles have finished.
	/// </summary>
	public class ParticleEffectBase : MonoBehaviour
	{
		ParticleSystem ps;

		public bool killAfterLifetime = true;

		void Start()
		{
			//Destroy the gameobject after the particle life.
			ps = GetComponent<ParticleSystem>();
			if (killAfterLifetime) {
				// Adding start lifetime lets particles emitted near the end of the duration live
				// out fully before the object goes.
				Destroy(gameObject, ps.duration + ps.startLifetime);
			}
		}
	}
}
