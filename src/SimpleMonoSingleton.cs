/*
 * Lazily creates a GameObject named after T, with a T component, on first Instance access.
 */
using UnityEngine;

public class SimpleMonoSingleton<T> : MonoBehaviour where T: MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				var gameObject = new GameObject(typeof(T).Name);
				_instance = (T) gameObject.AddComponent(typeof(T));
			}

			return _instance;
		}
	}
}
