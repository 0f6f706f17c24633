/*
 * Pooled UI base bound to a data object; setting Origin runs OnOriginSet, while Reset clears it
 * without that hook.
 */
using UnityEngine;

public class UIObject<T> : MonoBehaviour, IPoolableObject where T : class
{
	private T _origin;

	public T Origin
	{
		get
		{
			return _origin;
		}
		set
		{
			_origin = value;
			OnOriginSet();
		}
	}

	public void InitPool()
	{
	}

	public virtual void Reset()
	{
		_origin = null;
	}

	protected virtual void OnOriginSet()
	{
	}
}
