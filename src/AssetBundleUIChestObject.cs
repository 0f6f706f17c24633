/*
 * Concrete serializable AssetBundleComponent over UIChest; ChestPart keeps one in its chest field
 * and reads it through GetSource.
 */
using System;

[Serializable]
public class AssetBundleUIChestObject : AssetBundleComponent<UIChest>
{}
