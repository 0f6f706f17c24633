/*
 * A UI container that reuses element objects through an ObjectsPool instead of creating and
 * destroying them. The pool is built once, lazily, from elementTemplate. Adding pops an object and
 * activates it; removing deactivates it and pushes it back.
 */
using UnityEngine;

public abstract class UIContainerWithPool<T, TOrigin> : UIContainer<T, TOrigin> where T : UIObject<TOrigin>, IPoolableObject where TOrigin : class
{
    /// <summary>
    /// Object will be activate/ on UIObjectPool created from object use [Instantiate/Destroy]
    /// нужно, чтобы был неактивный объект.
    /// </summary>
    public GameObject poolContainer;

    private ObjectsPool<T> m_elementsPool;
    private bool initialized = false;

    public virtual void Init()
    {
        if (!initialized)
        {
            // With poolContainer set, the pool is also given poolContainer's transform; otherwise
            // it is created from the template alone.
            if (poolContainer)
                m_elementsPool = new ObjectsPool<T>(elementTemplate, poolContainer.transform);
            else
                m_elementsPool = new ObjectsPool<T>(elementTemplate);
            initialized = true;
        }
    }

    protected override T GetInstance(TOrigin origin)
    {
        if (!initialized)
            Init();
        var uiObject = m_elementsPool.Pop();
        uiObject.gameObject.SetActive(true);
        return uiObject;
    }

    protected override void DestroyInstance(T uiObject)
    {
        uiObject.gameObject.SetActive(false);
        m_elementsPool.Push(uiObject);
    }

    protected override void DestroyAllInstances()
    {
        // The key dictionary is emptied first, then the elements under elementsRoot go back to the
        // pool, walking from the end. GetComponentsInChildren without includeInactive finds only
        // active objects.
        OnlyClear();
        var items = elementsRoot.GetComponentsInChildren<T>();
        for (int i = items.Length - 1; i >= 0; i--)
        {
            DestroyInstance(items[i]);
        }
    }

    protected override void OnlyClear()
    {
        base.OnlyClear();
    }
}
