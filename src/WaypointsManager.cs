/// <summary>
/// The waypoint networks of the current main scene, found by name, and the switching of single
/// waypoints that quests and cut-scenes do.
/// </summary>
public class WaypointsManager
{
    private readonly WaypointsArraySO _waypoints;

    public WaypointsManager(WaypointsArraySO waypoints)
    {
        _waypoints = waypoints;
    }

    /// <summary>
    /// The network with that asset name; null when the scene has none.
    /// </summary>
    public WaypointPathfinder GetSystem(string systemName)
    {
        if (_waypoints == null || _waypoints.array == null)
        {
            return null;
        }

        foreach (WaypointPathfinder pathfinder in _waypoints.array)
        {
            if (pathfinder != null && pathfinder.name == systemName)
            {
                pathfinder.Init();
                return pathfinder;
            }
        }

        UnityEngine.Debug.LogFormat("Waypoint system {0} not found", systemName);
        return null;
    }

    public void DisablePoint(string systemName, string pointName, bool disable)
    {
        WaypointPathfinder pathfinder = GetSystem(systemName);
        if (pathfinder != null)
        {
            pathfinder.DisablePoint(pointName, disable);
        }
    }
}
