/*
 * Sprite reference that loads its sprite itself each time it is enabled.
 */
using UnityEngine;

namespace Assets.Scripts.AssetBundlesScripts.AssetReference
{
    public class UISelfSpriteAssetReference : UISpriteAssetReference
    {
        void OnEnable()
        {
            LoadObject();
        }
    }
}
