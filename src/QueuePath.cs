/*
 * Holds one queued path request: start and end positions plus either a callback that receives the
 * waypoint list, or a target list with a completion event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QueuePath
{
    public Vector3 startPos;
    public Vector3 endPos;
    public List<IWaypoint> storePath;
    public bool ignoreLock;
    public Action<List<IWaypoint>> storeRef;

    /// <summary>
    /// The callback is taken by ref, but only its current value is stored as the event's delegate.
    /// </summary>
    public QueuePath(Vector3 sPos, Vector3 ePos, List<IWaypoint> path, ref Action<bool> callback,
        bool ignoreLockedPoint = false)
    {
        startPos = sPos;
        endPos = ePos;
        storePath = path;
        OnCompleteCalculatePath = callback;
        ignoreLock = ignoreLockedPoint;
    }

    /// <summary>
    /// Fills only the positions and storeRef; storePath, ignoreLock and the event keep their
    /// defaults.
    /// </summary>
    public QueuePath(Vector3 sPos, Vector3 ePos, Action<List<IWaypoint>> callback)
    {
        startPos = sPos;
        endPos = ePos;
        storeRef = callback;
    }


    public event Action<bool> OnCompleteCalculatePath;

    public void Set(Vector3 sPos, Vector3 ePos, List<IWaypoint> path, ref Action<bool> callback,
        bool ignoreLockedPoint = false)
    {
        startPos = sPos;
        endPos = ePos;
        storePath = path;
        OnCompleteCalculatePath = callback;
        ignoreLock = ignoreLockedPoint;
    }

    /// <summary>
    /// Clearing the handler after invoking means a second call does nothing until Set installs a
    /// new one.
    /// </summary>
    public void CompleteCalcuatePath(bool successful)
    {
        OnCompleteCalculatePath?.Invoke(successful);
        OnCompleteCalculatePath = null;
    }
}
