using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses copies of a template component. Pop hands out a pushed copy or instantiates a new one
/// under the parent; Push takes a copy back. Activation is left to the caller. Copies that
/// implement IPoolableObject get InitPool when they are created and Reset when they come back.
/// </summary>
public class ObjectsPool<T> where T : Component
{
	private readonly T _template;

	private readonly Transform _parent;

	private readonly Stack<T> _free = new Stack<T>();

	public ObjectsPool(T template, Transform parent = null)
	{
		_template = template;
		_parent = parent != null ? parent : (template != null ? template.transform.parent : null);
	}

	public T Pop()
	{
		while (_free.Count > 0)
		{
			T item = _free.Pop();
			// A copy destroyed while it was in the pool is skipped.
			if (item != null)
			{
				return item;
			}
		}
		T created = Object.Instantiate(_template, _parent, false);
		IPoolableObject poolable = created as IPoolableObject;
		if (poolable != null)
		{
			poolable.InitPool();
		}
		return created;
	}

	public void Push(T item)
	{
		if (item == null || _free.Contains(item))
		{
			return;
		}
		IPoolableObject poolable = item as IPoolableObject;
		if (poolable != null)
		{
			poolable.Reset();
		}
		_free.Push(item);
	}
}
