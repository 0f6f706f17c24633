using UnityEngine;

/// <summary>
/// Instantiates a copy of a component's object for the calling object (any object; it only names
/// who asks): under parent (the original's own parent when none is given), placed first or last
/// among its siblings, and switched on or off when active is given (otherwise it keeps the
/// original's state).
/// </summary>
public static class InstantiateExtension
{
	public static T InstantiateClone<T>(this object owner, T original, Transform parent = null, Sibling sibling = Sibling.SetAsLastSibling, bool? active = null, bool worldPositionStays = false) where T : Component
	{
		return Clone(original, parent, sibling, active, worldPositionStays);
	}

	public static T InstantiateClone<T>(this object owner, T original, Sibling sibling, bool? active = null) where T : Component
	{
		return Clone(original, null, sibling, active, false);
	}

	private static T Clone<T>(T original, Transform parent, Sibling sibling, bool? active, bool worldPositionStays) where T : Component
	{
		if (parent == null)
		{
			parent = original.transform.parent;
		}
		T clone = Object.Instantiate(original, parent, worldPositionStays);
		if (sibling == Sibling.SetAsFirstSibling)
		{
			clone.transform.SetAsFirstSibling();
		}
		else
		{
			clone.transform.SetAsLastSibling();
		}
		if (active.HasValue && clone.gameObject.activeSelf != active.Value)
		{
			clone.gameObject.SetActive(active.Value);
		}
		return clone;
	}
}
