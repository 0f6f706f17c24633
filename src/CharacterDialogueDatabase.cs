/*
 * GameObject database of dialogue entries, with a nested serializable bundle entry type that
 * points to such a database.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/CharacterDialog DataBase")]
public class CharacterDialogueDatabase : AssetDataBase<GameObject, AssetBundleDialogue>
{
    [System.Serializable]
    public class AssetBundleCharacterDialogueDatabase : AssetBundleObject<CharacterDialogueDatabase>
    {
    }
}
