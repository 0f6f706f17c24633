using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of tabs (components implementing ITab) of which one is open at a time. The tabs are the
/// serialized tabObjects or, when none are given, the ITab components below this group that belong
/// to no nested group.
/// </summary>
public class TabGroup : MonoBehaviour
{
	public UIBaseWindow parentWindow;

	[SerializeField]
	protected List<MonoBehaviour> tabObjects = new List<MonoBehaviour>();

	protected readonly List<ITab> tabs = new List<ITab>();

	protected int currentTabIndex = -1;

	/// <summary>
	/// Collects the tabs and initialises each of them once; each is then hidden until OpenTab shows it.
	/// </summary>
	public virtual void Init()
	{
		tabs.Clear();
		for (int i = 0; i < tabObjects.Count; i++)
		{
			ITab tab = tabObjects[i] as ITab;
			if (tab != null)
			{
				tabs.Add(tab);
			}
		}
		if (tabs.Count == 0)
		{
			MonoBehaviour[] behaviours = GetComponentsInChildren<MonoBehaviour>(true);
			for (int i = 0; i < behaviours.Length; i++)
			{
				ITab tab = behaviours[i] as ITab;
				if (tab != null && BelongsToThisGroup(behaviours[i].transform))
				{
					tabs.Add(tab);
				}
			}
		}
		for (int i = 0; i < tabs.Count; i++)
		{
			tabs[i].ParentGroup = this;
			tabs[i].IsOpened = false;
			tabs[i].InitTab();
			((MonoBehaviour)tabs[i]).gameObject.SetActive(false);
		}
		currentTabIndex = -1;
	}

	/// <summary>
	/// Opens the tab at index and closes the one open before; a tab that is not available stays
	/// closed.
	/// </summary>
	public virtual void OpenTab(int index)
	{
		if (index < 0 || index >= tabs.Count || !tabs[index].IsAvailable)
		{
			return;
		}
		if (currentTabIndex >= 0 && currentTabIndex < tabs.Count && currentTabIndex != index)
		{
			ITab current = tabs[currentTabIndex];
			current.IsOpened = false;
			current.CloseTab();
		}
		currentTabIndex = index;
		tabs[index].IsOpened = true;
		tabs[index].OpenTab();
	}

	public void OpenTab(string id)
	{
		OpenTab(tabs.FindIndex(x => x.Id == id));
	}

	/// <summary>
	/// Null when no tab has this id.
	/// </summary>
	public ITab GetTab(string id)
	{
		return tabs.Find(x => x.Id == id);
	}

	/// <summary>
	/// The open tab and its index; null and -1 when none is open.
	/// </summary>
	public ITab GetCurrentOpenedTab(out int index)
	{
		index = currentTabIndex;
		return currentTabIndex >= 0 && currentTabIndex < tabs.Count ? tabs[currentTabIndex] : null;
	}

	public void UpdateTabs()
	{
		for (int i = 0; i < tabs.Count; i++)
		{
			tabs[i].UpdateTab();
		}
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	private bool BelongsToThisGroup(Transform tabTransform)
	{
		Transform parent = tabTransform.parent;
		while (parent != null)
		{
			TabGroup group = parent.GetComponent<TabGroup>();
			if (group != null)
			{
				return group == this;
			}
			parent = parent.parent;
		}
		return tabTransform.GetComponent<TabGroup>() == this;
	}
}
