/*
 * Puts a material from a location bundle on a mesh renderer while the component is enabled, and
 * clears the shared material when it is disabled.
 */
using System;
using UnityEngine;
[Serializable]
public class LocationMaterialAsset : MonoBehaviour
{
    [AssetBundle("materialGUID")]
    public string bundleName;

    public MeshRenderer meshRenderer;

    public string materialPath;
    public string materialName;
    [AssetPath(typeof(Material), "materialPath", "bundleName", "materialName", false)]
    public string materialGUID;

    private void OnEnable()
    {
        SetMeshRendererMaterial();
    }

    private void OnDisable()
    {
        meshRenderer.sharedMaterial = null;
    }

    [ContextMenu("Set MeshRenderer material")]
    public void SetMeshRendererMaterial()
    {
        // Without a loader instance, the renderer keeps whatever material it already has.
        if (MonoSingleton<AssetBundlesLoader>.HasInstance)
        {
            meshRenderer.sharedMaterial = MonoSingleton<AssetBundlesLoader>.Instance
                .GetLocationAsset(bundleName, materialName, materialPath);
        }
    }
}
