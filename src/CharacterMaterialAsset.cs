/*
 * Sets a skinned mesh renderer's shared material from a bundle asset, looked up by bundle name and
 * path, when enabled or from the context menu.
 */
using UnityEngine;

public class CharacterMaterialAsset : MonoBehaviour
{
    public SkinnedMeshRenderer meshRenderer;
    
    [AssetBundle("materialGUID")]
    public string bundleName;
    public string materialPath;

    [AssetPath(typeof(Material), "materialPath", "bundleName")]
    public string materialGUID;

    private Material m_material;
    
    private void OnEnable()
    {
        SetMeshRendererMaterial();
    }
    
    [ContextMenu("Set MeshRenderer material")
    ]
    public void SetMeshRendererMaterial()
    {
        // Loads only while no material is held and the loader singleton exists; otherwise a later
        // enable or menu call tries again.
        if (!m_material && MonoSingleton<AssetBundlesLoader>.HasInstance)
        {
            m_material = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Material>(bundleName, materialPath);

            meshRenderer.sharedMaterial = m_material;
        }
    }
}
