/*
 * Holds one location prefab as a child of its own transform. It builds the prefab path from
 * assetName, asks for loading while it has no child, and instantiates or destroys that child.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LocationAsset : BaseLocationAsset {
    public string assetName;

    public void PutGameObject(GameObject prefab) {
        Instantiate(prefab, transform, false);
    }

    public override bool NeedLoad() {
        // Once a child has been placed, this returns false and the asset is not loaded again.
        return transform.childCount == 0;
    }

    public override void PutObject(UnityEngine.Object obj) {
        Instantiate(obj, transform, false);
    }

    public override string GetFullPath() {
        return "Assets/Prefabs/Locations/" + assetName + ".prefab";
    }

    public override LoadAssetType GetLoadAssetType() {
        return LoadAssetType.GameObject;
    }

    public override void ClearObject() {
        // Only the first child is removed.
        if (transform.childCount > 0) {
            Transform t = transform.GetChild(0);
            Destroy(t.gameObject);
        }
    }
}
