/*
 * Serializable asset-bundle reference typed to a CupView component, adding no members of its own.
 */
using System;

[Serializable]
public class AssetBundleCupView : AssetBundleComponent<CupView>
{

}
