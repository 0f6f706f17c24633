/*
 * An asset listing window references that can be looked up by name.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = PopupDatabase.NAME, menuName = "Scriptable Objects/References/PopupDatabase")]
public class PopupDatabase : ScriptableObject
{
    public const string NAME = "PopupDatabase";
    [Expanded(true)] public List<ReferenceSO.ReferenceWindow> popups;

    public T GetWindow<T>(string name, out int index) where T : UIBaseWindow
    {
        // Null entries are skipped. The index is -1 when nothing matches, and a match whose source
        // is not a T returns null while keeping its index.
        index = popups.FindIndex(x => x != null && x.name == name);
        return index != -1 ? popups[index].GetSource() as T : null;
    }
}
