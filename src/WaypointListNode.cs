/*
 * Search node for waypoint paths. It links to a parent so a path can be walked back, and it
 * carries F, G and H costs, neighbor data and a sortedIndex that starts at -1.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaypointListNode : IWaypoint
{
    public Vector3 _position;
    public int ID;
    public WaypointListNode parent;
    public float F;
    public float H;
    public float G;
    public List<WaypointData> neighbors;
    public bool active;
    public string _nodeName = string.Empty;
    public int sortedIndex = -1;

    public WaypointListNode()
    {
    }

    public WaypointListNode(Vector3 p, int id, WaypointListNode wpParent = null, List<WaypointData> n = null,
        float f = 0, float g = 0, float h = 0)
    {
        position = p;
        ID = id;
        parent = wpParent;
        neighbors = n;
        F = f;
        G = g;
        H = h;
    }

    void Start()
    {
    }

    /// <summary>
    /// Repeats the constructor's assignments so an existing instance can be refilled; active,
    /// _nodeName and sortedIndex keep their previous values.
    /// </summary>
    public void Set(Vector3 p, int id, WaypointListNode wpParent = null, List<WaypointData> n = null, float f = 0,
        float g = 0, float h = 0)
    {
        position = p;
        ID = id;
        parent = wpParent;
        neighbors = n;
        F = f;
        G = g;
        H = h;
    }

    public Vector3 position
    {
        get { return _position; }
        set { _position = value; }
    }

    public WaypointType waypointType
    {
        // Reports Point, while WaypointData and WaypointNode report Node.
        get { return WaypointType.Point; }
    }
}
