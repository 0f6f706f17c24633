/*
 * Asset listing cloud entries for location buildings. Each entry pairs a building key and a
 * Building.State with an icon and a position offset.
 */
#pragma warning disable 2649, 0649
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/LocationCloudSettings")]
public class LocationBuildingsCloudSettings : ScriptableObject
{
    public List<LocationItem> items = new List<LocationItem>();
}

[System.Serializable]
public class LocationItem
{
    public string buildingKey;

    public Building.State state;

    public Sprite icon;

    public Vector3 offset;
}
