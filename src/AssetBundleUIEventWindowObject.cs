/*
 * Serializable asset-bundle component typed to UIEventWindow; it adds no members of its own.
 */
using UnityEngine;

[System.Serializable]
public class AssetBundleUIEventWindowObject : AssetBundleComponent<UIEventWindow>
{
}
