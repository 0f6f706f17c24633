using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene-side editing of a waypoint network: the WaypointNode objects under this object are
/// written into the network asset (position, name, animation, neighbours by index, whether the
/// node starts disabled), so the game reads the network without the scene objects.
/// </summary>
public class EditorWaypointPathfinder : MonoBehaviour
{
    public WaypointPathfinder pathfinder;

    public void FillData()
    {
        WaypointNode[] nodes = GetComponentsInChildren<WaypointNode>(true);
        List<WaypointData> waypoints = new List<WaypointData>(nodes.Length);
        for (int i = 0; i < nodes.Length; i++)
        {
            WaypointNode node = nodes[i];
            WaypointData data = new WaypointData
            {
                nodeName = node.nodeName,
                inAnimation = node.inAnimation,
                animationPlayType = (WaypointData.AnimationType)node.animationPlayType,
                playTime = node.playTime,
                position = node.transform.position,
                disabledAtStart = node.disabled,
                neighbors_id = new List<int>()
            };

            if (node.neighbors != null)
            {
                foreach (WaypointNode neighbor in node.neighbors)
                {
                    int index = System.Array.IndexOf(nodes, neighbor);
                    if (index >= 0)
                    {
                        data.neighbors_id.Add(index);
                    }
                }
            }

            waypoints.Add(data);
        }

        pathfinder.waypoints = waypoints;
    }
}
