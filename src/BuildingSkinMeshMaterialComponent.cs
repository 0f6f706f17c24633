/*
 * Swaps a skinned mesh's material to the configured one when shown. Hiding leaves the current
 * material in place.
 */
using UnityEngine;

public class BuildingSkinMeshMaterialComponent : BuildingSkinComponent
{
    public Material material;
    public SkinnedMeshRenderer targetSkinnedMeshRenderer;

    /// <summary>
    /// Unlike SetSkin, this does not toggle the GameObject. It only calls OnComplete, which is
    /// empty in the base.
    /// </summary>
    public override void ForceSetSkin(bool value)
    {
        if (value)
        {
            targetSkinnedMeshRenderer.material = material;
        }
        
        OnComplete();
    }

    public override void SetSkin(bool value, BuildingTransitionType type)
    {
        if (value)
        {
            targetSkinnedMeshRenderer.material = material;
        }

        base.SetSkin(value,type);
    }
}
