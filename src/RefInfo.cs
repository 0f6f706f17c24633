/// <summary>
/// Serializable pair of a bundle name and an asset name, with the asset field marked
/// AssetReference.
/// </summary>
[System.Serializable]
public struct RefInfo
{
    public string bundleName;
    [AssetReference]
    public string assetName;
}
