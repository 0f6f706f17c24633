/*
 * Base skin piece of a building. Showing or hiding it toggles the GameObject and then calls the
 * OnComplete hook, which subclasses override to finish animated transitions.
 */
using System;
using UnityEngine;

public class BuildingSkinComponent : MonoBehaviour
{
    [Flags]
    public enum BuildingTransitionAnimationType
    {
        None                = 1 << 0,
        Progress            = 1 << 1,
        FreeCustomization   = 1 << 2,
        MakeCustomizable    = 1 << 3,
        FromCustomize       = 1 << 4,
        InCustomize         = 1 << 5
    }

    public string linkBuilding = null;
    
    [EnumFlags]
    public BuildingTransitionAnimationType transitionType = BuildingTransitionAnimationType.None;
    
    
    public virtual void ForceSetSkin (bool value)
    {
        this.gameObject.SetActive(value);
        OnComplete();
    }

    /// <summary>
    /// The base ignores the transition type and completes at once. Subclasses override this to
    /// animate first.
    /// </summary>
    public virtual void SetSkin (bool value, BuildingTransitionType type)
    {
        this.gameObject.SetActive(value);
        OnComplete();
    }

    public virtual void SetSkin(bool value)
    {
        SetSkin(value, BuildingTransitionType.None);
    }

    public virtual void OnComplete ()
    {
       
    }

    /// <summary>
    /// A transition type with ordinal n tests bit 1 &lt;&lt; n, so ordinal 2 tests the
    /// FreeCustomization bit (4).
    /// </summary>
    public static bool HasFlag(BuildingTransitionAnimationType flags, BuildingTransitionType transitionType)
    {
        int v = 1 << (int) transitionType;
        int t = (int) flags;
        return (t & v) == v;
    }
}
