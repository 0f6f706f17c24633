/// <summary>
/// Sprite variant of AssetDataBase using AssetBundleSprite entries, which can be created from the
/// Scriptable Objects asset menu.
/// </summary>
[UnityEngine.CreateAssetMenu(menuName = "Scriptable Objects/Texture DataBase")]
public class TextureDataBase : AssetDataBase<UnityEngine.Sprite, AssetBundleSprite>
{
}
