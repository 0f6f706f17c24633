/*
 * Holds a list of asset reference components and loads all of them at most once until Clear is
 * called.
 */
using System.Linq;
using UnityEngine;

public class UIAssetReferences : MonoBehaviour
{
    public BaseAssetReference[] references;
    /// <summary>
    /// Guard that makes repeated LoadAssets calls do nothing until Clear resets it.
    /// </summary>
    private bool m_loaded;
    
    
    public virtual void LoadAssets()
    {
        if (!m_loaded)
        {
            m_loaded = true;
            for (int index = 0; index < references.Length; index++)
            {
                references[index].LoadObject();
            }
        }
    }

    public virtual void Clear()
    {
        m_loaded = false;
        for (int index = 0; index < references.Length; index++)
        {
            references[index].Clear();
        }
    }

    public void FillData()
    {
        // Collects references from this hierarchy, inactive ones included, and keeps only those
        // whose NeedLoad is true.
        references = GetComponentsInChildren<BaseAssetReference>(true).Where(x=>x.NeedLoad() == true).ToArray();
    }

    public void Reset()
    {
        FillData();
        // Registers itself on a window component on the same object, if there is one.
        var window = GetComponent<UIBaseWindow>();
        if (window)
        {
            window.assetReferences = this;
        }
    }
}
