using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of the UI anchors that are enabled, by id. A later anchor with the same id replaces
/// the earlier one; removing an anchor tells listeners so another item with that id can register
/// again.
/// </summary>
public class UIAnchorController : MonoBehaviour
{
    private readonly Dictionary<string, IAnchor> _anchors = new Dictionary<string, IAnchor>();

    public event Action<IAnchor> OnAnchorRemoved;

    public void AddAnchor(IAnchor anchor)
    {
        if (anchor == null || anchor.Id == null)
        {
            return;
        }
        _anchors[anchor.Id] = anchor;
    }

    /// <summary>
    /// Drops the entry only when it is this anchor, so an anchor that replaced it stays.
    /// </summary>
    public void RemoveAnchor(IAnchor anchor)
    {
        if (anchor == null || anchor.Id == null)
        {
            return;
        }
        IAnchor current;
        if (_anchors.TryGetValue(anchor.Id, out current) && ReferenceEquals(current, anchor))
        {
            _anchors.Remove(anchor.Id);
            EventHelper.SafeCall(OnAnchorRemoved, anchor);
        }
    }

    /// <summary>
    /// Null when no enabled anchor has this id.
    /// </summary>
    public IAnchor GetAnchor(string id)
    {
        IAnchor anchor;
        if (id != null && _anchors.TryGetValue(id, out anchor))
        {
            return anchor;
        }
        return null;
    }

    /// <summary>
    /// World position of the anchor; the controller's own position when there is none.
    /// </summary>
    public Vector3 GetPosition(string id)
    {
        IAnchor anchor = GetAnchor(id);
        if (anchor != null && anchor.Position != null)
        {
            return anchor.Position.position;
        }
        Debug.LogWarningFormat("Anchor {0} not found", id);
        return transform.position;
    }
}
