/*
 * Keeps one UI object per origin in a dictionary keyed by GetKey. Add gets an instance from
 * GetInstance, parents it under elementsRoot, registers it with the optional layout, sets its
 * Origin and stores it. Remove undoes these steps and hands the object to DestroyInstance.
 * Subclasses override GetInstance and DestroyInstance to change how objects are made and released,
 * and UpdateContainer recalculates the layout after changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ControlledLayout;
using UnityEngine;

public abstract class UIContainer<T, TOrigin, TKey> : MonoBehaviour where T : UIObject<TOrigin> where TOrigin : class
{
	public T elementTemplate;

	public RectTransform elementsRoot;

	public Canvas canvas;

	public UIControlledLayout layout;

	protected Dictionary<TKey, T> _elements = new Dictionary<TKey, T>();

	protected abstract TKey GetKey(TOrigin origin);

	public void Foreach(Action<T> action)
	{
		foreach (KeyValuePair<TKey, T> element in _elements)
		{
			action(element.Value);
		}
	}

	public virtual int Count()
	{
		return _elements.Count();
	}

	protected virtual void Init(IEnumerable<TOrigin> origins)
	{
		foreach (TOrigin origin in origins)
		{
			Add(origin);
		}
	}

	protected virtual bool Contains(TOrigin origin)
	{
		return _elements.ContainsKey(GetKey(origin));
	}

	protected virtual T GetByOrigin(TOrigin origin)
	{
		TKey key = GetKey(origin);
		// Returns null when no element is stored for the origin's key.
		return (!_elements.ContainsKey(key)) ? null : _elements[key];
	}

	public virtual Dictionary<TKey, T> GetAllItems()
	{
		return _elements;
	}

	protected virtual T Add(TOrigin origin)
	{
		T instance = GetInstance(origin);
		// A null instance ends Add before anything is parented, registered or stored.
		if (instance == null)
		{
			return null;
		}
		instance.transform.SetParent(elementsRoot, false);
		if ((bool)layout)
		{
			layout.AddChild(instance.transform as RectTransform);
		}
		instance.Origin = origin;
		instance.gameObject.SetActive(true);
		// Dictionary.Add throws on a key already present, so each key can hold only one element.
		_elements.Add(GetKey(origin), instance);
		return instance;
	}

	protected virtual T GetInstance(TOrigin origin)
	{
		return UnityEngine.Object.Instantiate(elementTemplate.gameObject).GetComponent<T>();
	}

	public virtual void Remove(T uiObject)
	{
		if (!(uiObject == null))
		{
			// The key is taken from the object's current Origin, so that origin must still produce
			// the key it was stored under.
			_elements.Remove(GetKey(uiObject.Origin));
			if ((bool)layout)
			{
				layout.RemoveChild(uiObject.transform as RectTransform);
			}
			DestroyInstance(uiObject);
		}
	}

	protected virtual void Remove(TOrigin origin)
	{
		Remove(GetByOrigin(origin));
	}

	protected virtual void DestroyInstance(T uiObject)
	{
		Destroy(uiObject.gameObject);
	}

	protected virtual void Clear()
	{
		DestroyAllInstances();
		_elements.Clear();
	}

	protected virtual void OnlyClear()
	{
		_elements.Clear();
	}

	protected virtual void DestroyAllInstances()
	{
		// Walks the children of this component's own transform, not elementsRoot, deactivating
		// each before destroying it.
		foreach (Transform item in GetComponent<Transform>())
		{
			item.gameObject.SetActive(false);
			Destroy(item.gameObject);
		}
		_elements.Clear();
	}

	public virtual bool IsEmpty()
	{
		return 0 == _elements.Count;
	}

	public virtual KeyValuePair<TKey, T> FirstOrDefault()
	{
		return _elements.FirstOrDefault();
	}

	public virtual void AddToElemens(TKey originKey, T uiObject)
	{
		_elements.Add(originKey, uiObject);
	}

	public void RebuildCanvas()
	{
		canvas.enabled = false;
		canvas.enabled = true;
	}

	public virtual void UpdateContainer()
	{
		if ((bool)layout)
		{
			layout.CalculateLayout();
		}
	}
}
