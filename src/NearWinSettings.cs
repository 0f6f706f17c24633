/*
 * Unity asset holding one general float and a list of string-keyed floats, creatable from the
 * editor's Create menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Match3/NearWinSettings")]
public class Match3NearWinSettings : ScriptableObject {
    public float generalNearWinValue;
    public List<Match3NearWinItem> items = new List<Match3NearWinItem>();
}

/// <summary>
/// Serializable so Unity saves each entry inside the asset's list.
/// </summary>
[Serializable]
public class Match3NearWinItem {
    public string key;
    public float nearWinValue;
}
