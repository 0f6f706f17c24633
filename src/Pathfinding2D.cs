/*
 * Queues path requests on the shared Pathfinder2D and takes the result back through SetList.
 * SetList either keeps the waypoints for Move to walk through or, when JS is set, turns them into
 * positions sent to GetJSPath on this GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pathfinding2D : MonoBehaviour
{
    public bool JS;
    public List<IWaypoint> Path = new List<IWaypoint>();

    public void FindPath(Vector3 startPosition, Vector3 endPosition)
    {
        Pathfinder2D.Instance.InsertInQueue(startPosition, endPosition, SetList);
    }

    public void FindJSPath(Vector3[] arr)
    {
        // Only the first two entries are used as start and end; an array with fewer than two does
        // nothing.
        if (arr.Length > 1)
            Pathfinder2D.Instance.InsertInQueue(arr[0], arr[1], SetList);
    }

    public void Move()
    {
        if (Path.Count > 0)
        {
            // Moves at 30 units per second toward the first waypoint; once within 0.4 units it is
            // removed, so the next call heads for the following one.
            transform.position = Vector3.MoveTowards(transform.position, Path[0].position, Time.deltaTime * 30);
            if (Vector3.Distance(transform.position, Path[0].position) < 0.4f)
                Path.RemoveAt(0);
        }
    }

    // stores a reference to the list of nodes returned from the pathfinder
    protected virtual void SetList(List<IWaypoint> path)
    {
        if (path == null) return;

        if (!JS)
        {
            Path.Clear();
            // The list handed over by the pathfinder becomes Path itself.
            Path = path;
        }
        else
        {
            Vector3[] arr = new Vector3[path.Count];
            for (int i = 0; i < path.Count; i++)
            {
                arr[i] = path[i].position;
            }

            arr[0] = new Vector3(arr[0].x, arr[0].y, arr[0].z);
            arr[arr.Length - 1] = new Vector3(arr[arr.Length - 1].x, arr[arr.Length - 1].y, arr[arr.Length - 1].z);
            gameObject.SendMessage("GetJSPath", arr);
        }
    }
}
