/*
 * Singleton MonoBehaviour that returns the existing instance or creates one, and parents pool
 * containers under itself.
 */
using UnityEngine;

public class PoolManager : MonoSingleton<PoolManager>
{
	public static PoolManager GetInstance()
	{
		if (HasInstance)
		{
			return Instance;
		}

		return CreateInstance(false);
	}

	protected override void Init()
	{
		base.Init();
	}

	/// <summary>
	/// Each pool gets its own child GameObject named poolName under this manager's transform.
	/// </summary>
	void InitPool<T>(string poolName, System.Func<string, T> objGenerator, out UnityPool<T> targetPool,
		bool activePool) where T : Object, IUnityPoolable
	{
		var go = new GameObject(poolName);
		go.transform.SetParent(transform);

		targetPool = new UnityPool<T>(objGenerator, go.transform, activePool);
	}

	public void Precache()
	{
	}
}
