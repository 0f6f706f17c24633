/*
 * Serialized asset data for one tutorial field step: the mask and popup prefabs, extra prefabs and
 * popup items, a popup text key, the popup's shown and hidden positions, field slot coordinates
 * and a collect-panel ID. It contains no logic.
 */
using System;
using UnityEngine;

public class FUEStepFieldState : ScriptableObject
{
    public GameObject maskPrefab;
    public GameObject popupPrefab;
    public GameObject[] prefabs;
    public GameObject[] popupItems;
    public string popupTextKey;

    public Vector2 popupShownPos;
    public Vector2 popupShownPos2;
    public Vector2 popupHidePos;
    public Vector2 popupHidePos2;

    /// <summary>
    /// Marked serializable so Pos values and the availSlotsPos array can be stored in the asset.
    /// </summary>
    [Serializable]
    public struct Pos
    {
        public int x;
        public int y;
    }
    public Pos[] availSlotsPos;

    public Pos centerSlotPos;
    public Pos nearSlotPos;

    [Header("Collect panel")]
    public int collectID;
}
