/*
 * Serializable AssetBundleComponent wrapper whose loaded source is a FlyAnimationWithTextObject.
 */
using System;

[Serializable]
public class AssetBundleFlyAnimationWithTextObject : AssetBundleComponent<FlyAnimationWithTextObject>
{
}
