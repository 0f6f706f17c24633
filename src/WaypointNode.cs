/*
 * Scene component for one waypoint. Its position, animation settings, neighbor components and
 * disabled flag are saved, while ID, F, G, H, locked and isActive are NonSerialized runtime state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;


[SelectionBase]
public class WaypointNode : MonoBehaviour, IWaypoint
{
    public enum AnimationType
    {
        Bool,
        Trigger,
        Teleport
    }

    public AnimationType animationPlayType = AnimationType.Trigger;
    public float playTime = 1;
    /// <summary>
    /// Kept separately from transform.position; the position property reads and writes only this
    /// field.
    /// </summary>
    public Vector3 _position;
    [System.NonSerialized] public int ID;
    [System.NonSerialized] public float F = 0;
    [System.NonSerialized] public float H = 0;
    [System.NonSerialized] public float G = 0;
    [System.NonSerialized] public bool locked;

    public string nodeName;
    public string inAnimation;

    [FormerlySerializedAs("neighbors")] public List<WaypointNode> neighbors;
    public bool disabled = false;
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
