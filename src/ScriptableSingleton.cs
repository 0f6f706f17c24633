/*
 * Holds one shared ScriptableObject instance that must be registered through CreateInstance; the
 * first registration sets it and calls Init, and later calls return the existing instance.
 */
using UnityEngine;

public abstract class ScriptableSingleton<T> : ScriptableObject where T : ScriptableSingleton<T>
{
	protected ScriptableSingleton()
	{
	}

	protected static T _instance;

	private static object lockObject = new object();

	public static T Instance
	{
		get
		{
			return _instance;
		}
	}

	public static bool HasInstance
	{
		get
		{
			return _instance != null;
		}
	}

	public static T CreateInstance(T instance)
	{
		if (_instance == null)
		{
			lock (lockObject)
			{
				_instance = instance;
				_instance.Init();
			}
		}

		return _instance;
	}

	protected virtual void Init()
	{
	}
}
