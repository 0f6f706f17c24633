/*
 * Takes elements from an ObjectsPool instead of instantiating them, and returns them to the pool
 * instead of destroying them. The pool is built once, on Init or the first GetInstance, under
 * poolContainer when one is set.
 */
using UnityEngine;

public abstract class UIContainerWithPool<T, TOrigin, TKey> : UIContainer<T, TOrigin, TKey> where T : UIObject<TOrigin>, IPoolableObject where TOrigin : class
{
	public GameObject poolContainer;

	private ObjectsPool<T> m_elementsPool;

	private bool initialized;

	public virtual void Init()
	{
		if (!initialized)
		{
			if ((bool)poolContainer)
			{
				m_elementsPool = new ObjectsPool<T>(elementTemplate, poolContainer.transform);
			}
			else
			{
				m_elementsPool = new ObjectsPool<T>(elementTemplate);
			}
			initialized = true;
		}
	}

	protected override T GetInstance(TOrigin origin)
	{
		if (!initialized)
		{
			Init();
		}
		T element = m_elementsPool.Pop();
		element.gameObject.SetActive(true);
		return element;
	}

	protected override void DestroyInstance(T uiObject)
	{
		uiObject.gameObject.SetActive(false);
		// Deactivated before it is pushed, so pooled elements stay hidden until GetInstance pops
		// them and activates them again.
		m_elementsPool.Push(uiObject);
	}

	protected override void DestroyAllInstances()
	{
		OnlyClear();
		// Every T under elementsRoot goes back to the pool, including objects no longer in the
		// cleared dictionary.
		T[] componentsInChildren = elementsRoot.GetComponentsInChildren<T>();
		int count = componentsInChildren.Length;
		for (int i = count - 1; i >= 0; i--)
		{
			DestroyInstance(componentsInChildren[i]);
		}
	}

	protected override void OnlyClear()
	{
		base.OnlyClear();
	}
}
