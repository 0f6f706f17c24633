using UnityEngine;

/// <summary>
/// Singleton base for components. Instance finds the live component (cached, else searched in the
/// loaded scenes) and never creates one; CreateInstance finds or creates it. The first instance
/// to wake up is kept and runs Init; a second one destroys itself.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T _instance;

	private static object lockObject = new object();

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				lock (lockObject)
				{
					// Null when no such component is alive (a destroyed one reads as null too).
					_instance = FindObjectOfType<T>();
				}
			}
			return _instance;
		}
	}

	public static bool HasInstance
	{
		get
		{
			return Instance != null;
		}
	}

	/// <summary>
	/// Returns the live instance, or creates a GameObject named after the type with the component.
	/// With useLocalSave the object survives scene loads.
	/// </summary>
	public static T CreateInstance(bool useLocalSave)
	{
		T instance = Instance;
		if (instance == null)
		{
			lock (lockObject)
			{
				// AddComponent wakes the component at once, and Awake sets _instance.
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
				_instance = instance;
			}
		}
		if (useLocalSave)
		{
			DontDestroyOnLoad(instance.gameObject);
		}
		return instance;
	}

	private void Awake()
	{
		if (_instance == null || _instance == this)
		{
			_instance = (T)this;
			Init();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	protected virtual void Init()
	{
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	private void OnApplicationQuit()
	{
		_instance = null;
	}
}
