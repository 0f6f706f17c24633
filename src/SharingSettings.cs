/*
 * Asset listing native share entries by id, each with a title, subject, body and image path.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/Sharing/SharingSettings")]
public class SharingSettings : ScriptableObject
{
    public string fueName = "sharing_fue";
    public List<SharingItem> items = new List<SharingItem>();

    /// <summary>
    /// Returns the first entry with a matching id, or null if none matches.
    /// </summary>
    public SharingItem GetItem(string id)
    {
        return items.Find(x => x.id == id);
    }
}

[System.Serializable]
public class SharingItem
{
    public string id;
    public string title;
    public string subject;
    public string body;
    public string imagePath;
}
