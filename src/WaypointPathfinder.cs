using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A network of waypoints characters walk on (one per area of the map), and the A* search over
/// it. Neighbours are given by index into the waypoint list. Disabled waypoints are never walked
/// through; a locked waypoint (where a character stands or is heading) is avoided unless the
/// search ignores locks. A path runs from the waypoint nearest the start to the one nearest the
/// end and ends at the requested end position itself.
/// </summary>
[CreateAssetMenu(menuName = "Scriptable Objects/WaypointPathfinder")]
public class WaypointPathfinder : ScriptableObject
{
    public List<WaypointData> waypoints = new List<WaypointData>();

    [NonSerialized] private bool _initialized;

    /// <summary>
    /// Links the neighbours and sets each waypoint's starting state; done once.
    /// </summary>
    public void Init()
    {
        if (_initialized)
        {
            return;
        }

        for (int i = 0; i < waypoints.Count; i++)
        {
            WaypointData waypoint = waypoints[i];
            waypoint.ID = i;
            waypoint.disabled = waypoint.disabledAtStart;
            waypoint.locked = false;
            waypoint.neighbors = new List<WaypointData>();
            if (waypoint.neighbors_id == null)
            {
                continue;
            }

            foreach (int id in waypoint.neighbors_id)
            {
                if (id >= 0 && id < waypoints.Count && id != i)
                {
                    waypoint.neighbors.Add(waypoints[id]);
                }
            }
        }

        _initialized = true;
    }

    /// <summary>
    /// The position of the waypoint with that name; Vector3.zero (logged) when there is none.
    /// </summary>
    public Vector3 GetNamedPointPosition(string pointName)
    {
        Init();
        WaypointData waypoint = waypoints.Find(x => x.nodeName == pointName);
        if (waypoint == null)
        {
            Debug.LogErrorFormat("Waypoint {0} not found in {1}", pointName, name);
            return Vector3.zero;
        }

        return waypoint.position;
    }

    public void DisablePoint(string pointName, bool disable)
    {
        Init();
        foreach (WaypointData waypoint in waypoints)
        {
            if (waypoint.nodeName == pointName)
            {
                waypoint.disabled = disable;
            }
        }
    }

    /// <summary>
    /// Frees the waypoint a character stopped at.
    /// </summary>
    public void UnlockPoint(Vector3 position)
    {
        WaypointData waypoint = GetNearest(position, true);
        if (waypoint != null)
        {
            waypoint.locked = false;
        }
    }

    /// <summary>
    /// Finds a path for a character and reports through onFindPath whether there is one; the end
    /// waypoint is locked for the character.
    /// </summary>
    public void InsertInQueue(Vector3 startPosition, Vector3 endPosition, List<IWaypoint> path, ref Action<bool> onFindPath, bool ignoreLocked)
    {
        bool found = TryFindPath(startPosition, endPosition, ref path, ignoreLocked);
        if (found)
        {
            WaypointData end = GetNearest(endPosition, ignoreLocked);
            if (end != null)
            {
                end.locked = true;
            }
        }

        EventHelper.SafeCall(onFindPath, found);
    }

    /// <summary>
    /// Fills path (cleared first) with the waypoints from start to end and the end position.
    /// </summary>
    public bool TryFindPath(Vector3 startPosition, Vector3 endPosition, ref List<IWaypoint> path, bool ignoreLocked)
    {
        Init();
        path.Clear();

        WaypointData start = GetNearest(startPosition, true);
        WaypointData end = GetNearest(endPosition, ignoreLocked);
        if (start == null || end == null)
        {
            return false;
        }

        Dictionary<WaypointData, WaypointData> cameFrom = new Dictionary<WaypointData, WaypointData>();
        Dictionary<WaypointData, float> cost = new Dictionary<WaypointData, float>();
        List<WaypointData> open = new List<WaypointData>();
        HashSet<WaypointData> closed = new HashSet<WaypointData>();

        start.G = 0f;
        start.H = Vector3.Distance(start.position, end.position);
        start.F = start.H;
        cost[start] = 0f;
        open.Add(start);

        while (open.Count > 0)
        {
            WaypointData current = open[0];
            for (int i = 1; i < open.Count; i++)
            {
                if (open[i].F < current.F)
                {
                    current = open[i];
                }
            }

            if (current == end)
            {
                List<WaypointData> nodes = new List<WaypointData>();
                for (WaypointData node = end; node != null; cameFrom.TryGetValue(node, out node))
                {
                    nodes.Add(node);
                    if (node == start)
                    {
                        break;
                    }
                }

                for (int i = nodes.Count - 1; i >= 0; i--)
                {
                    path.Add(nodes[i]);
                }

                path.Add(new Waypoint(endPosition));
                return true;
            }

            open.Remove(current);
            closed.Add(current);

            foreach (WaypointData neighbor in current.neighbors)
            {
                if (closed.Contains(neighbor) || neighbor.disabled || (neighbor.locked && !ignoreLocked && neighbor != end))
                {
                    continue;
                }

                float g = cost[current] + Vector3.Distance(current.position, neighbor.position);
                float known;
                if (cost.TryGetValue(neighbor, out known) && known <= g)
                {
                    continue;
                }

                cost[neighbor] = g;
                cameFrom[neighbor] = current;
                neighbor.G = g;
                neighbor.H = Vector3.Distance(neighbor.position, end.position);
                neighbor.F = g + neighbor.H;
                if (!open.Contains(neighbor))
                {
                    open.Add(neighbor);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The enabled waypoint nearest the position (locked ones only when allowed).
    /// </summary>
    private WaypointData GetNearest(Vector3 position, bool allowLocked)
    {
        Init();
        WaypointData nearest = null;
        float best = float.MaxValue;
        foreach (WaypointData waypoint in waypoints)
        {
            if (waypoint.disabled || (waypoint.locked && !allowLocked))
            {
                continue;
            }

            float distance = Vector3.Distance(waypoint.position, position);
            if (distance < best)
            {
                best = distance;
                nearest = waypoint;
            }
        }

        return nearest;
    }
}
