/*
 * Reports its id through onSelect. The id is not serialized, and onSelect must be assigned before
 * OnSelect is called.
 */
using System;
using TMPro;
using UnityEngine;

public class UIOptionItem : MonoBehaviour
{
    [NonSerialized]
    public int id;

    public TMP_Text text;

    public Action<int> onSelect;

    public void OnSelect()
    {
        onSelect(id);
    }
}
