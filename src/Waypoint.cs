/*
 * Value-type waypoint that carries only a position and always reports WaypointType.Point.
 */
using UnityEngine;

public struct Waypoint : IWaypoint
{
    private Vector3 _position;

    public Waypoint(Vector3 pos)
    {
        _position = pos;
    }

    public Vector3 position
    {
        get { return _position; }
        set { _position = value; }
    }

    public WaypointType waypointType
    {
        get { return WaypointType.Point; }
    }
}
