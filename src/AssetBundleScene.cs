/*
 * Serializable pair naming a scene and a bundle, whose attribute refers to the scene field.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetBundleScene
{
    public string scene;
    [AssetBundleAttribute(propertyGuid = "scene")]
    public string bundle;
}
