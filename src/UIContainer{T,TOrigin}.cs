/*
 * Maintains a set of UI objects, one per origin, keyed by the string GetKey returns. Add creates
 * an instance through the overridable GetInstance, parents it under elementsRoot, assigns its
 * origin and registers it. Remove unregisters an element and disposes of it through
 * DestroyInstance. Subclasses supply the key and may replace creation and disposal.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public abstract class UIContainer<T, TOrigin> : MonoBehaviour where T : UIObject<TOrigin> where TOrigin : class
{
    public T elementTemplate;
    public RectTransform elementsRoot;
    public Canvas canvas;

    protected abstract string GetKey(TOrigin origin);

    /// <summary>
    /// Each key maps to exactly one element; Dictionary.Add throws if the key is already present.
    /// </summary>
    private Dictionary<string, T> _elements = new Dictionary<string, T>();

    /// <summary>
    /// The action must not add or remove elements, since changing a dictionary during enumeration
    /// throws.
    /// </summary>
    public void Foreach(Action<T> action)
    {
        foreach (var element in _elements)
        {
            action.Invoke(element.Value);
        }
    }

    public virtual int Count()
    {
        return _elements.Count();
    }

    protected virtual void Init(IEnumerable<TOrigin> origins)
    {
        foreach(var origin in origins)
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
        // Throws KeyNotFoundException when the origin's key is not registered.
        return _elements[GetKey(origin)];
    }

    /// <summary>
    /// Returns the live dictionary, so changes made by callers change the container.
    /// </summary>
    public virtual Dictionary<string, T> GetAllItems()
    {
        return _elements;
    }

    protected virtual T Add(TOrigin origin)
    {
        var uiObject = GetInstance(origin);

        uiObject.gameObject.SetActive(true);
        // worldPositionStays false keeps the template's local layout values instead of preserving
        // its world position.
        uiObject.transform.SetParent(elementsRoot, false);
        uiObject.Origin = origin;
        _elements.Add(GetKey(origin), uiObject);

        return uiObject;
    }

    protected virtual T GetInstance(TOrigin origin)
    {
        return Instantiate(elementTemplate.gameObject).GetComponent<T>();
    }

    public virtual void Remove(T uiObject)
    {
        if (uiObject != null)
        {
            _elements.Remove(GetKey(uiObject.Origin));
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
        // Walks the children of this component's own transform, not elementsRoot. Each child is
        // hidden at once because Destroy only takes effect later in the frame.
        foreach (Transform child in GetComponent<Transform>())
        {
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }

        _elements.Clear();
    }

    public virtual bool IsEmpty()
    {
        return _elements.Count == 0;
    }

    public virtual KeyValuePair<string, T> FirstOrDefault()
    {
        return _elements.FirstOrDefault();
    }

    /// <summary>
    /// Registers an element without parenting it or setting its Origin.
    /// </summary>
    public virtual void AddToElemens(string originKey, T uiObject)
    {
        _elements.Add(originKey, uiObject);
    }

    public void RebuildCanvas()
    {
        canvas.enabled = false;
        canvas.enabled = true;
    }
}
