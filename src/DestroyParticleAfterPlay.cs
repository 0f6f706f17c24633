/*
 * Destroys its own game object on the first frame its cached particle system is not playing.
 */
using UnityEngine;

public class DestroyParticleAfterPlay : MonoBehaviour
{
	private ParticleSystem ps;

	private void Awake()
	{
		ps = gameObject.GetComponent<ParticleSystem>();
	}

	private void Update()
	{
		if (ps.isPlaying == false)
		{
			Destroy(gameObject);
		}
	}
}
