/*
 * Sprite database asset type that can be created from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/Sprite DataBase")]
public class SpriteDataBase : AssetDataBase<Sprite, AssetBundleSprite>
{
}
