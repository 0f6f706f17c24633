/// <summary>
/// UIAssetReferences subtype that adds no behavior of its own.
/// </summary>
public class UITextAssetReferences : UIAssetReferences
{
}
