using UnityEngine;

/// <summary>
/// A main scene the player can travel to from the scene navigation popup: the scene's name and
/// the item prefab that shows it.
/// </summary>
[CreateAssetMenu(menuName = "Scriptable Objects/SceneNavigationItem")]
public class SceneNavigationItemSO : ScriptableObject
{
    public string realSceneName;
    public GameObject prefab;
}
