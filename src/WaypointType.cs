/// <summary>
/// Waypoint kinds: a plain point or a node.
/// </summary>
public enum WaypointType
{
    Point,
    Node,
}
