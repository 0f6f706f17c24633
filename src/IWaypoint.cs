/*
 * Waypoint that exposes its WaypointType and a settable Vector3 position.
 */
using UnityEngine;

public interface IWaypoint
{
    WaypointType waypointType { get; }
    Vector3 position { get; set; }
}
