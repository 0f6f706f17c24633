/*
 * Serializable progress entry for one extra match-3 track, identified by type and key.
 */
using UnityEngine;
using Match3Engine;

[System.Serializable]
public class AdditionalMatch3Data
{
    public Match3Type type;
    public string key;
    public int level;
    public int fails;
}
