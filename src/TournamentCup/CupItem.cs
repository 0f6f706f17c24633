/*
 * Serializable cup definition: an id, an array of ranks, an asset-bundle view, default and shadow
 * sprites, and a tooltip text key.
 */
namespace TournamentCup
{
    using System;
    using Products;
    using UnityEngine.Events;

    [Serializable]
    public struct CupItem
    {
        public string id;
        public CupRank[] ranks;

        public AssetBundleCupView prefab;
        public AssetBundleSprite defaultSprite;
        public AssetBundleSprite shadowSprite;
        public KeySheetPair tooltipTextKey;
    }
}
