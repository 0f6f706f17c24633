/// <summary>
/// Contract for loading every text asset in one LoadAllTextAsset call.
/// </summary>
public interface ITextAssetLoader
{
    void LoadAllTextAsset();
}
