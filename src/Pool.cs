using System;
using System.Collections.Generic;

/// <summary>
/// A store of reusable objects of one kind. ObjectGenerator makes a new object (and the pool keeps
/// a reference to every object it made); PutObject stores one, GetObject takes the last stored.
/// </summary>
public class Pool<T> where T : class
{
	private readonly Stack<T> _objects = new Stack<T>();

	private readonly List<T> _references = new List<T>();

	public Func<T> ObjectGenerator { get; private set; }

	public bool IsEmpty
	{
		get
		{
			return _objects.Count == 0;
		}
	}

	public Pool(Func<T> generator)
	{
		ObjectGenerator = () =>
		{
			T created = generator();
			_references.Add(created);
			return created;
		};
	}

	public void PutObject(T obj)
	{
		_objects.Push(obj);
	}

	public T GetObject()
	{
		return _objects.Pop();
	}

	/// <summary>
	/// Every object this pool has made.
	/// </summary>
	public T[] GetObjectReferences()
	{
		return _references.ToArray();
	}

	public void Clear()
	{
		_objects.Clear();
		_references.Clear();
	}
}
