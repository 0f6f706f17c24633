/*
 * Container that marks its layout dirty on every change to its elements: adding, destroying,
 * clearing and initializing. It recalculates on enable if anything is pending. The base
 * CalculateLayout only clears the flag, and subclasses place the elements.
 */
using System.Collections.Generic;
using UnityEngine;


public class UIContainerLayout<T, TOrigin, TKey> : UIContainer<T, TOrigin, TKey>
						  where T : UIObject<TOrigin>
						  where TOrigin : class {

	bool m_dirty;

	protected override TKey GetKey(TOrigin origin) {
		throw new System.NotImplementedException();
	}

	protected override T Add(TOrigin origin) {
		SetDirty();
        return base.Add(origin);
    }

    public override void AddToElemens(TKey originKey, T uiObject)
    {
        SetDirty();
        base.AddToElemens(originKey, uiObject);
    }

    protected override void DestroyAllInstances() {
		SetDirty();
        base.DestroyAllInstances();
    }

    protected override void Clear() {
		SetDirty();
        base.Clear();
    }

    protected override void OnlyClear() {
		SetDirty();
        base.OnlyClear();
    }

    protected override void DestroyInstance(T uiObject) {
		SetDirty();
        base.DestroyInstance(uiObject);
    }

	protected override void Init(IEnumerable<TOrigin> origins) {
		SetDirty();
		base.Init(origins);
	}

	public void SetDirty() {
		m_dirty = true;
	}

	/// <summary>
	/// This is the only automatic recalculation. Changes made while enabled stay pending until
	/// CalculateLayout runs or the object is enabled again.
	/// </summary>
	void OnEnable() {
		if(m_dirty)
			CalculateLayout();
	}

	[ContextMenu("Calculate Layout")]
	public virtual void CalculateLayout() {
		m_dirty = false;
	}

    /// <summary>
    /// Rebuilds the elements from every active TOrigin component on this object and its children,
    /// then lays them out.
    /// </summary>
    [ContextMenu("Set All Childs")]
    public virtual void SetAllChilds()
    {
        OnlyClear();
        Init(GetComponentsInChildren<TOrigin>());
        CalculateLayout();
    }
}
