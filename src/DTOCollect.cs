/*
 * Tracks what a match-3 level collected: the level and its type from LevelLoadController, the
 * bundle version string, and counters for bomb mixes, tiles and bombs that start at zero.
 */
using System.Collections.Generic;

public class DTOCollect
{
    public string fullBundleVer;
    /// <summary>
    /// Struct key of two values; default struct equality compares both fields, so a new MixPair
    /// with the same values finds the seeded entry.
    /// </summary>
    public struct MixPair
    {
        public int pair1;
        public int pair2;
    }

    public int levelTypeId;
    public int levelId;
    public Dictionary<MixPair, int> mixBomb;
    public Dictionary<int, int> tilesCollected;
    public Dictionary<int, int> bombsCollected;
    public int rainbowsMixed;

    public DTOCollect()
    {
        levelTypeId = Match3Engine.LevelLoadController.CurrLevelBalanceGroup.typeId;
        levelId = Match3Engine.LevelLoadController.CurrentLevel;
        var bundleParams = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles["settings"];
        var bundleVersion = bundleParams.version;
        var majorBundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        fullBundleVer = string.Format("{0}.{1}", majorBundleVersion, bundleVersion);
        // Seeded with the ten pairs of values 0 to 3 where pair1 is not above pair2, so a reversed
        // pair such as (1,0) is not a key and reading it with the indexer throws
        // KeyNotFoundException.
        mixBomb = new Dictionary<MixPair, int>
        {
            {new MixPair() { pair1 = 0, pair2 = 0 }, 0},
            {new MixPair() { pair1 = 0, pair2 = 1 }, 0},
            {new MixPair() { pair1 = 0, pair2 = 2 }, 0},
            {new MixPair() { pair1 = 0, pair2 = 3 }, 0},
            {new MixPair() { pair1 = 1, pair2 = 1 }, 0},
            {new MixPair() { pair1 = 1, pair2 = 2 }, 0},
            {new MixPair() { pair1 = 1, pair2 = 3 }, 0},
            {new MixPair() { pair1 = 2, pair2 = 2 }, 0},
            {new MixPair() { pair1 = 2, pair2 = 3 }, 0},
            {new MixPair() { pair1 = 3, pair2 = 3 }, 0},
        };
        // Each key starts present with count 0, so reading or incrementing a seeded key through
        // the indexer needs no prior check.
        tilesCollected = new Dictionary<int, int>
        {
            { 0, 0},
            { 1, 0},
            { 2, 0},
            { 3, 0},
            { 4, 0},
            { 5, 0},
        };
        // Only keys 21 to 25 are seeded; any other key is absent until added.
        bombsCollected = new Dictionary<int, int>
        {
            { 21, 0},
            { 22, 0},
            { 23, 0},
            { 24, 0},
            { 25, 0},
        };
    }
}
