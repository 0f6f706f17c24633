/*
 * Plain GameObject asset database that can be created from the editor asset menu.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Scriptable Objects/GameObject DataBase")]
public class GameObjectDataBase : AssetDataBase<GameObject, AssetBundleGameObject>
{
}
