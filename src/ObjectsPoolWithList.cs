using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An ObjectsPool that also remembers what it handed out, so Clear can take everything back. The
/// pop and push actions run on each element as it leaves and returns.
/// </summary>
public class ObjectsPoolWithList<T> where T : MonoBehaviour
{
	private readonly ObjectsPool<T> _pool;

	private readonly Action<MonoBehaviour> _onPop;

	private readonly Action<MonoBehaviour> _onPush;

	private readonly List<T> _used = new List<T>();

	public ObjectsPoolWithList(T template, Transform parent, Action<MonoBehaviour> onPop, Action<MonoBehaviour> onPush)
	{
		_pool = new ObjectsPool<T>(template, parent);
		_onPop = onPop;
		_onPush = onPush;
	}

	public T Pop()
	{
		T item = _pool.Pop();
		_used.Add(item);
		EventHelper.SafeCall(_onPop, item);
		return item;
	}

	public void Push(T item)
	{
		if (_used.Remove(item))
		{
			EventHelper.SafeCall(_onPush, item);
			_pool.Push(item);
		}
	}

	/// <summary>
	/// Takes back every element handed out.
	/// </summary>
	public void Clear()
	{
		for (int i = _used.Count - 1; i >= 0; i--)
		{
			T item = _used[i];
			if (item != null)
			{
				EventHelper.SafeCall(_onPush, item);
				_pool.Push(item);
			}
		}
		_used.Clear();
	}
}
