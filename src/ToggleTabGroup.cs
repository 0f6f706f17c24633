using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tab group driven by toggles: toggles[i] opens tab i when it is switched on.
/// </summary>
public class ToggleTabGroup : TabGroup
{
	[SerializeField]
	protected List<Toggle> toggles = new List<Toggle>();

	public override void Init()
	{
		base.Init();
		for (int i = 0; i < toggles.Count && i < tabs.Count; i++)
		{
			int index = i;
			toggles[i].onValueChanged.RemoveAllListeners();
			toggles[i].onValueChanged.AddListener(isOn =>
			{
				if (isOn && currentTabIndex != index)
				{
					OpenTab(index);
				}
			});
		}
	}

	/// <summary>
	/// Afterwards only the open tab's toggle is on, also when the tab asked for stayed closed.
	/// </summary>
	public override void OpenTab(int index)
	{
		base.OpenTab(index);
		for (int i = 0; i < toggles.Count; i++)
		{
			toggles[i].SetIsOnWithoutNotify(i == currentTabIndex);
		}
	}

	/// <summary>
	/// The toggle of the tab; null when the tab is not in this group.
	/// </summary>
	public Toggle GetToggleByTab(ITab tab)
	{
		int index = tabs.IndexOf(tab);
		return index >= 0 && index < toggles.Count ? toggles[index] : null;
	}
}
