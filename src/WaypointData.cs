/*
 * Serializable waypoint record. Animation settings, position and neighbor IDs are saved, while
 * search costs, resolved neighbor objects and runtime flags are NonSerialized.
 */
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

[System.Serializable]
public class WaypointData : IWaypoint
{
    public enum AnimationType
    {
        Bool,
        Trigger,
        Teleport
    }

    [System.NonSerialized] public bool locked = false;
    public string nodeName;
    public string inAnimation;
    /// <summary>
    /// DefaultValue does not initialize the field, so a new instance starts at Bool, the first enum
    /// member, and playTime at 0.
    /// </summary>
    [DefaultValue(AnimationType.Trigger)] public AnimationType animationPlayType;
    [DefaultValue(1f)] public float playTime;

    public Vector3 _position;
    [System.NonSerialized] public int ID;
    [System.NonSerialized] public float F = 0;
    [System.NonSerialized] public float H = 0;
    [System.NonSerialized] public float G = 0;
    /// <summary>
    /// Only the IDs are saved; the neighbors list of objects is not serialized and has to be built
    /// from these IDs.
    /// </summary>
    public List<int> neighbors_id;
    [System.NonSerialized] public List<WaypointData> neighbors;
    public bool disabledAtStart;
    [System.NonSerialized] public bool disabled;
    [System.NonSerialized] public bool isActive;


    public Vector3 position
    {
        get { return _position; }
        set { _position = value; }
    }

    public WaypointType waypointType
    {
        get { return WaypointType.Node; }
    }
}
