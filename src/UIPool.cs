/*
 * Pool of inactive copies of a UI component that hands copies out and takes them back, so objects
 * are reused rather than created and destroyed. Free items sit in _itemPool under a pool parent.
 * Get moves the last free item into _activedPool, reparents it when needed and activates it; the
 * Destroy methods do the reverse and call Reset on each returned item. _needChangeParent decides
 * whether items move between the pool parent and a target transform. As a struct, copies share the
 * lists but not the other fields, and a default-constructed pool has null lists, in which case Get
 * logs an error and returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public struct UIPool<T> where T : Component, IPoolableObject
{
    /// <summary>
    /// Free, inactive items. Get takes from the end, so the most recently returned item is reused
    /// first.
    /// </summary>
    private readonly List<T> _itemPool;
    /// <summary>
    /// Items that have been handed out and not yet returned.
    /// </summary>
    private List<T> _activedPool;
    private readonly Transform _poolParent;
    private Transform _baseTransform;
    private readonly T _baseObject;
    private bool _needChangeParent;

    public UIPool(T baseObject, Transform baseParent, int startSize = 64, GameObject parentGameObjcet = null)
    {
        _baseTransform = baseParent;

        // Without a given parent, a new holder object named after the prefab is created under the
        // UI main controller's pool container, and items always move between parents.
        if(parentGameObjcet == null)
        {
            _poolParent = new GameObject(baseObject.name + "_PoolParent").transform;
            _poolParent.SetParent(MonoSingleton<UIMainController>.Instance.poolContainer);
            _needChangeParent = true;
        }
        else
        {
            // With a given parent, items move only when that parent differs from baseParent; when
            // the two are the same, items stay in place and are only toggled active.
            _needChangeParent = baseParent.GetInstanceID() != parentGameObjcet.transform.GetInstanceID();
            _poolParent = parentGameObjcet.transform;
        }

        _baseObject = baseObject;
        _itemPool = new List<T>(startSize);
        _activedPool = new List<T>();

        // Builds startSize items up front; the default of 64 creates 64 inactive copies.
        for(int i = 0; i < startSize; i++)
            Instantiate();
    }

    public UIPool(T baseObject, Transform baseParent, int startSize, GameObject parentGameObjcet, bool async)
    {
        _baseTransform = baseParent;

        if(parentGameObjcet == null)
        {
            _poolParent = new GameObject(baseObject.name + "_PoolParent").transform;
            _poolParent.SetParent(MonoSingleton<UIMainController>.Instance.poolContainer);
            _needChangeParent = true;
        }
        else
        {
            _needChangeParent = baseParent.GetInstanceID() != parentGameObjcet.transform.GetInstanceID();
            _poolParent = parentGameObjcet.transform;
        }

        _baseObject = baseObject;
        _itemPool = new List<T>(startSize);
        _activedPool = new List<T>();

        // With async set, no items are created here, and Get creates them on demand unless
        // createWhenNoneLeft is false.
        if(!async)
        {
            for(int i = 0; i < startSize; i++)
                Instantiate();
        }
    }

    /// <summary>
    /// With notAddToPool set, the copy is returned without entering the free list; Get uses this
    /// when it hands a new item straight out.
    /// </summary>
    public T Instantiate(bool notAddToPool = false)
    {
        var gameObject = GameObject.Instantiate(_baseObject);

        gameObject.transform.SetParent(_poolParent);
        gameObject.gameObject.SetActive(false);
        gameObject.transform.localScale = Vector3.one;

        if(!notAddToPool)
            _itemPool.Add(gameObject);

        gameObject.InitPool();

        return gameObject;
    }

    public T Get(bool createWhenNoneLeft = true)
    {
        return Get(_baseTransform, createWhenNoneLeft);
    }

    public T Get(Transform cTransform, bool createWhenNoneLeft = true)
    {
        if(_itemPool == null)
        {
            Debug.LogError("Error: pool not created!");
            return null;
        }

        if(_itemPool.Count > 0)
        {
            // Taking the last item lets RemoveAt work without shifting the rest of the list.
            var newGenGo = _itemPool[_itemPool.Count - 1];

            if(_needChangeParent)
                newGenGo.gameObject.transform.SetParent(cTransform);

            newGenGo.gameObject.SetActive(true);
            _itemPool.RemoveAt(_itemPool.Count - 1);
            _activedPool.Add(newGenGo);
            // Scale and local z are reset because SetParent keeps world placement, which changes
            // local values; local x and y are kept.
            newGenGo.gameObject.transform.localScale = Vector3.one;
            var pos = newGenGo.gameObject.transform.localPosition;
            pos.z = 0;
            newGenGo.gameObject.transform.localPosition = pos;

            return newGenGo;
        }

        // When the free list is empty and creation is off, the caller gets null.
        if(!createWhenNoneLeft)
            return null;

        var item = Instantiate(true);

        _activedPool.Add(item);

        if(_needChangeParent)
            item.gameObject.transform.SetParent(cTransform);

        item.gameObject.SetActive(true);
        item.gameObject.transform.localScale = Vector3.one;
        var pos2 = item.gameObject.transform.localPosition;
        pos2.z = 0;
        item.gameObject.transform.localPosition = pos2;

        return item;
    }

    /// <summary>
    /// A null item is ignored. Each item must be returned only once, because a second call adds it
    /// to the free list again.
    /// </summary>
    public void Destroy(T item)
    {
        if(item == null)
        {
            return;
        }

        if(_needChangeParent)
        {
            item.transform.SetParent(_poolParent);
            item.transform.localScale = Vector3.one;
        }

        item.gameObject.SetActive(false);
        _itemPool.Add(item);
        _activedPool.Remove(item);
        item.Reset();
    }

    /// <summary>
    /// Returns only those active items whose own game object is cTransform's game object.
    /// </summary>
    public void DestroyAll(Transform cTransform)
    {
        if(_itemPool == null || _activedPool == null)
            return;

        // Walks backwards so that RemoveAt(i) does not skip the item after the removed one.
        for(int i = _activedPool.Count - 1; i >= 0; i--)
        {
            var item = _activedPool[i];

            if(item.gameObject.GetInstanceID() != cTransform.gameObject.GetInstanceID())
                continue;

            if(_needChangeParent)
            {
                item.transform.localScale = Vector3.one;
                item.transform.SetParent(_poolParent);
            }

            item.gameObject.SetActive(false);
            item.Reset();
            _itemPool.Add(item);
            _activedPool.RemoveAt(i);
        }
    }

    public void DestroyAllFrom(Transform cTransform)
    {
        if(_itemPool == null || _activedPool == null)
            return;

        var parentId = cTransform.gameObject.GetInstanceID();

        // Walks backwards so that RemoveAt(i) does not skip the item after the removed one.
        for(int i = _activedPool.Count - 1; i >= 0; i--)
        {
            var item = _activedPool[i];

            if(item.gameObject.transform.parent.GetInstanceID() != parentId)
                continue;

            if(_needChangeParent)
            {
                item.transform.localScale = Vector3.one;
                item.transform.SetParent(_poolParent);
            }

            item.gameObject.SetActive(false);
            item.Reset();
            _itemPool.Add(item);
            _activedPool.RemoveAt(i);
        }
    }

    /// <summary>
    /// Returns every active item, whatever its parent.
    /// </summary>
    public void DestroyAll()
    {
        if(_itemPool == null || _activedPool == null)
            return;

        for(int i = _activedPool.Count - 1; i >= 0; i--)
        {
            var item = _activedPool[i];

            if(_needChangeParent)
            {
                item.transform.localScale = Vector3.one;
                item.transform.SetParent(_poolParent);
            }

            item.gameObject.SetActive(false);
            item.Reset();
            _itemPool.Add(item);
            _activedPool.RemoveAt(i);
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy, so changing it changes the pool's record of active
    /// items.
    /// </summary>
    public List<T> GetActived()
    {
        if(_activedPool == null)
            _activedPool = new List<T>();

        return _activedPool;
    }
}
