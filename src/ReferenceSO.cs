using System;
using UnityEngine;

/// <summary>
/// Holder of the serialized references the UI databases list.
/// </summary>
public class ReferenceSO : ScriptableObject
{
    /// <summary>
    /// One window of a PopupDatabase: the name it is opened by and its prefab. The prefab is the
    /// window component itself (source) or, when that is empty, a prefab loaded from an asset
    /// bundle (bundleName/bundlePath) or from the built-in asset references.
    /// </summary>
    [Serializable]
    public class ReferenceWindow : AssetBundleComponent<UIBaseWindow>
    {
        public UIBaseWindow source;

        public new UIBaseWindow GetSource()
        {
            if (source != null)
            {
                return source;
            }
            if (string.IsNullOrEmpty(bundleName) && string.IsNullOrEmpty(bundlePath))
            {
                return null;
            }
            return base.GetSource();
        }
    }
}
