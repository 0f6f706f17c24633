/*
 * When this object is destroyed, pops the named particle from the session pool at its last
 * position with no rotation.
 */
using UnityEngine;
using Match3Engine;
using Match3Engine.ObjectPool;

public class PushParticleOnDestroy : MonoBehaviour
{
	public string particle;

	void OnDestroy()
	{
		SessionAssistant.main.Pool.Pop(particle, new AutoPushParticleEffect.Memento {position = transform.position, rotation = Quaternion.identity});
	}
}
