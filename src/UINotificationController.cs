using System;
using System.Collections.Generic;

/// <summary>
/// Counts what is new under each notification node. AddNotifier sets a node's count; each
/// RemoveNotifier with an item id takes that item off once (the count goes down by one), and an
/// empty id clears the node. UINotification badges read the state.
/// </summary>
public class UINotificationController
{
	private class Node
	{
		public int count;
		public readonly HashSet<string> seen = new HashSet<string>();
	}

	private readonly Dictionary<UINotificationNames.Names, Node> _nodes = new Dictionary<UINotificationNames.Names, Node>();

	public event Action OnNotifiersChanged;

	/// <summary>
	/// Starts with every node empty.
	/// </summary>
	public void Init()
	{
		_nodes.Clear();
		EventHelper.SafeCall(OnNotifiersChanged);
	}

	public void AddNotifier(UINotificationNames.Names name, int count, string id)
	{
		Node node = GetNode(name);
		if (string.IsNullOrEmpty(id))
		{
			// The node starts over with count new items.
			node.count = Math.Max(0, count);
			node.seen.Clear();
		}
		else
		{
			// One item is new (again) and adds count to the node.
			node.seen.Remove(id);
			node.count += Math.Max(0, count);
		}
		EventHelper.SafeCall(OnNotifiersChanged);
	}

	public void RemoveNotifier(UINotificationNames.Names name, string id)
	{
		Node node;
		if (!_nodes.TryGetValue(name, out node) || node.count <= 0)
		{
			return;
		}
		if (string.IsNullOrEmpty(id))
		{
			node.count = 0;
		}
		else if (node.seen.Add(id))
		{
			node.count--;
		}
		else
		{
			return;
		}
		EventHelper.SafeCall(OnNotifiersChanged);
	}

	public int GetCount(UINotificationNames.Names name)
	{
		Node node;
		return _nodes.TryGetValue(name, out node) ? node.count : 0;
	}

	/// <summary>
	/// Whether the node has something new, and, for an item id, whether that item was not seen
	/// yet.
	/// </summary>
	public bool HasNotifier(UINotificationNames.Names name, string id)
	{
		Node node;
		if (!_nodes.TryGetValue(name, out node) || node.count <= 0)
		{
			return false;
		}
		return string.IsNullOrEmpty(id) || !node.seen.Contains(id);
	}

	private Node GetNode(UINotificationNames.Names name)
	{
		Node node;
		if (!_nodes.TryGetValue(name, out node))
		{
			node = new Node();
			_nodes.Add(name, node);
		}
		return node;
	}
}
