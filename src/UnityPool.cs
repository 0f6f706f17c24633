/*
 * Keyed object pool for Unity objects. Each prefab name gets its own pool and an empty container
 * Transform under the shared parent, and the generator creates objects on demand. A returned
 * object goes back to the pool that matches its GameObject name. In an active pool, objects are
 * turned on and off one by one; otherwise the parent stays inactive, so pooled objects are hidden
 * just by their parenting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityPool<T> where T : UnityEngine.Object, IUnityPoolable
{
    private readonly Dictionary<string, Pool<T>> _objectPools;
    private readonly Func<string, T> _objectGenerator;

    private readonly Dictionary<string, Transform> _objParents;

    private readonly Transform _poolParent;

    private readonly bool _active;

    public UnityPool(Func<string, T> objGenerator, Transform parent, bool activePool = false)
    {
        if (objGenerator == null)
        {
            throw new ArgumentNullException();
        }
        _objectPools = new Dictionary<string, Pool<T>>();
        _objParents = new Dictionary<string, Transform>();
        _objectGenerator = objGenerator;
        _poolParent = parent;
        _active = activePool;
        // In an inactive pool, this one call hides every pooled object at once.
        _poolParent.gameObject.SetActive(_active);
    }

    public void Precache(string prefabName, int count)
    {
        if (!_objectPools.ContainsKey(prefabName))
        {
            CreateNewPool(prefabName);
        }
        for (int i = 0; i < count; i++)
        {
            // Precached objects go straight into the pool without a call to OnPoolEnter.
            _objectPools[prefabName].PutObject(CreateNewObject(prefabName));
        }
    }

    public T GetObject(string prefabName)
    {
        if (!_objectPools.ContainsKey(prefabName))
        {
            CreateNewPool(prefabName);
        }
        // A retrieved object keeps its pool container as parent, so the caller must reparent it;
        // in an inactive pool it stays hidden until then.
        T obj = (!_objectPools[prefabName].IsEmpty) ? _objectPools[prefabName].GetObject() : CreateNewObject(prefabName);
        if (_active)
        {
            obj.gameObject.SetActive(true);
        }
        obj.OnPoolExit();
        return obj;
    }

    public void PutObject(T item)
    {
        // The GameObject name picks the pool, so a renamed object ends up in a new pool of its
        // own.
        if (!_objectPools.ContainsKey(item.gameObject.name))
        {
            CreateNewPool(item.gameObject.name);
        }
        if (_active)
        {
            item.gameObject.SetActive(false);
        }
        item.gameObject.transform.SetParent(_objParents[item.gameObject.name]);
        _objectPools[item.gameObject.name].PutObject(item);
        item.OnPoolEnter();
    }

    private T CreateNewObject(string prefabName)
    {
        var obj = _objectPools[prefabName].ObjectGenerator();
        // Naming the object after its prefab is what lets PutObject find its pool.
        obj.gameObject.name = prefabName;
        if (_active)
        {
            obj.gameObject.SetActive(false);
        }
        obj.gameObject.transform.SetParent(_objParents[prefabName]);
        // Each object can return itself to the pool through DespawnAction.
        obj.DespawnAction = delegate
        {
            PutObject(obj);
        };
        return obj;
    }

    private void CreateNewPool(string prefabName)
    {
        _objectPools.Add(prefabName, new Pool<T>(() => _objectGenerator(prefabName)));
        Transform transform = new GameObject("[Pool]" + prefabName).transform;
        transform.SetParent(_poolParent);
        _objParents.Add(prefabName, transform);
    }

    private void Clear()
    {
        foreach (string key in _objectPools.Keys)
        {
            foreach (T obj in _objectPools[key].GetObjectReferences())
            {
                UnityEngine.Object.Destroy(obj);
            }
            _objectPools[key].Clear();
        }
        _objectPools.Clear();
        foreach (Transform value in _objParents.Values)
        {
            UnityEngine.Object.Destroy(value);
        }
        _objParents.Clear();
    }
}
