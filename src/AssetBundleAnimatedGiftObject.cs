/*
 * Closes the generic AssetBundleComponent over UIAnimatedGiftList as a concrete serializable
 * class.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetBundleAnimatedGiftObject : AssetBundleComponent<UIAnimatedGiftList>
{ }
