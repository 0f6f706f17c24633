/*
 * Attaches an event's extra UI windows to host windows. Each UIEventWindowInfo names a host window
 * id, an optional root inside it and the window prefabs to place there. At init, unless the event
 * has ended, it builds windows for hosts that already exist and listens for hosts being added,
 * removed and opened. Windows it creates itself are kept in m_ControllableWindows and taken down
 * when the event ends or is reset, while windows that already existed are only re-parented.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UIEventPart : InGameEvents.EventPart
{
	[SerializeField]
	protected List<UIEventWindowInfo> m_Parts = new List<UIEventWindowInfo>();

	/// <summary>
	/// Holds only windows this part created; RemoveUIWindows drops entries by window id, and
	/// ClearWindows uses the list to detach and remove them.
	/// </summary>
	protected List<UIEventWindow> m_ControllableWindows = new List<UIEventWindow>();

	public List<UIEventWindowInfo> Parts
	{
		get
		{
			return m_Parts;
		}
	}

	public List<UIEventWindow> ControllableWindows
	{
		get
		{
			return m_ControllableWindows;
		}
	}

	public override void OnInit()
	{
		m_ControllableWindows = new List<UIEventWindow>();
		if (!EventItem.IsEventEnd())
		{
			UIMainController.OnWindowAdded += new Action<string>(AddUIToWindows);
			UIMainController.OnWindowRemoved += new Action<string>(RemoveUIWindows);
			UIMainController.OnWindowOpened += new Action<UIBaseWindow>(OpenUIWindows);
			CreateEventWindows(m_Parts);
		}
	}

	public virtual void AddUIToWindows(string windowId)
	{
		List<UIEventWindowInfo> parts = m_Parts.FindAll((UIEventWindowInfo x) => x.WindowId == windowId);
		CreateEventWindows(parts);
	}

	public void OpenUIWindows(UIBaseWindow openWindow)
	{
		List<UIEventWindowInfo> list = m_Parts.FindAll((UIEventWindowInfo x) => x.WindowId == openWindow.nameId);
		for (int i = 0; i < list.Count; i++)
		{
			UIEventWindowInfo uIEventWindowInfo = list[i];
			// Entries run only when CheckWindowOpening is set and their host is registered; only
			// windows that already exist are moved here, and none are created.
			if (!uIEventWindowInfo.CheckWindowOpening || !MonoSingleton<UIMainController>.Instance.HasWindow(uIEventWindowInfo.WindowId))
			{
				continue;
			}
			UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow(uIEventWindowInfo.WindowId);
			for (int j = 0; j < uIEventWindowInfo.Windows.Count; j++)
			{
				UIEventWindow source = uIEventWindowInfo.Windows[j].GetSource();
				if (MonoSingleton<UIMainController>.Instance.HasWindow(source.nameId))
				{
					UIEventWindow window2 = MonoSingleton<UIMainController>.Instance.GetWindow<UIEventWindow>(source.nameId);
					window2.ParentWindow = window;
					if (!string.IsNullOrEmpty(uIEventWindowInfo.RootId))
					{
						RectTransform rectTransform = window.AdditionalRoots.Find((RectTransform x) => x.name == uIEventWindowInfo.RootId);
						if (rectTransform != null)
						{
							// The window is moved under the named root, reset to unit scale and
							// zero local position, and placed last among its siblings so it draws
							// above them.
							window2.transform.parent = rectTransform.transform;
							window2.transform.localScale = Vector3.one;
							window2.transform.localPosition = Vector3.zero;
							window2.transform.SetAsLastSibling();
						}
					}
				}
			}
		}
	}

	public virtual void RemoveUIWindows(string windowId)
	{
		// Only the first window with that id is removed from the list; the window itself is not
		// destroyed here.
		int index = m_ControllableWindows.FindIndex((UIEventWindow x) => x.nameId == windowId);
		if (index != -1)
		{
			m_ControllableWindows.RemoveAt(index);
		}
	}

	protected virtual void CreateEventWindows(List<UIEventWindowInfo> parts)
	{
		for (int i = 0; i < parts.Count; i++)
		{
			UIEventWindowInfo uIEventWindowInfo = parts[i];
			if (!MonoSingleton<UIMainController>.Instance.HasWindow(uIEventWindowInfo.WindowId))
			{
				continue;
			}
			UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow(uIEventWindowInfo.WindowId);
			for (int j = 0; j < uIEventWindowInfo.Windows.Count; j++)
			{
				UIEventWindow uIEventWindow;
				UIEventWindow source = uIEventWindowInfo.Windows[j].GetSource();
				// A window already registered under the prefab's id is reused and re-parented, but
				// it is neither Init-ed nor added to m_ControllableWindows, so ClearWindows will
				// not remove it.
				if (MonoSingleton<UIMainController>.Instance.HasWindow(source.nameId))
				{
					uIEventWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIEventWindow>(source.nameId);
					uIEventWindow.ParentWindow = window;
					if (!string.IsNullOrEmpty(uIEventWindowInfo.RootId))
					{
						RectTransform rectTransform = window.AdditionalRoots.Find((RectTransform x) => x.name == uIEventWindowInfo.RootId);
						if (rectTransform != null)
						{
							uIEventWindow.transform.parent = rectTransform.transform;
						}
					}
				}
				else
				{
					// With no root the window is loaded as a separate window and linked to the
					// host as its parent; with a root it becomes a child of the host under that
					// root and is registered with the controller if not yet known.
					if (string.IsNullOrEmpty(uIEventWindowInfo.RootId))
					{
						uIEventWindow = MonoSingleton<UIMainController>.Instance.LoadWindowByPrefab<UIEventWindow>(source, true, -1);
						uIEventWindow.ParentWindow = window;
					}
					else
					{
						uIEventWindow = window.AddChildWindow(source, uIEventWindowInfo.RootId, source.Sibling, uIEventWindowInfo.Active);
						if (!MonoSingleton<UIMainController>.Instance.HasWindow(uIEventWindow.nameId))
						{
							MonoSingleton<UIMainController>.Instance.AddWindow(uIEventWindow);
						}
					}
					uIEventWindow.Init(EventItem);
					m_ControllableWindows.Add(uIEventWindow);
				}
				// Auto open and auto close subscribe the event window to the host's open and close
				// events; ClearWindows undoes this only for windows in m_ControllableWindows.
				if (uIEventWindowInfo.AutoOpen)
				{
					window.OnWindowOpen += new Action(uIEventWindow.OpenWindow);
				}
				if (uIEventWindowInfo.AutoClose)
				{
					window.OnWindowClosed += new Action(uIEventWindow.CloseWindow);
				}
			}
		}
	}

	public override void OnReset()
	{
		ClearWindows();
	}

	public override void EndEvent()
	{
		base.EndEvent();
		ClearWindows();
	}

	protected void ClearWindows()
	{
		// Listeners are removed before the instance check, so the handlers go away even when the
		// UI controller is gone.
		UIMainController.OnWindowAdded -= new Action<string>(AddUIToWindows);
		UIMainController.OnWindowRemoved -= new Action<string>(RemoveUIWindows);
		UIMainController.OnWindowOpened -= new Action<UIBaseWindow>(OpenUIWindows);
		if (!MonoSingleton<UIMainController>.HasInstance)
		{
			return;
		}
		for (int i = 0; i < m_ControllableWindows.Count; i++)
		{
			UIEventWindow uIEventWindow = m_ControllableWindows[i];
			// Unity's null test skips windows already destroyed.
			if (!uIEventWindow)
			{
				continue;
			}
			UIBaseWindow parentWindow = uIEventWindow.ParentWindow;
			// A window with a live parent is unhooked and removed through that parent; one without
			// a parent is removed from the controller directly.
			if ((bool)parentWindow)
			{
				parentWindow.OnWindowOpen -= new Action(uIEventWindow.OpenWindow);
				parentWindow.OnWindowClosed -= new Action(uIEventWindow.CloseWindow);
				parentWindow.RemoveChildWindow(uIEventWindow);
			}
			else
			{
				MonoSingleton<UIMainController>.Instance.RemoveWindow(uIEventWindow);
			}
		}
		m_ControllableWindows.Clear();
	}
}
/// <summary>
/// Serialized setup for one host window: its id, an optional root name, the Active flag passed when
/// adding under a root, the auto open and close flags, whether host opening re-parents existing
/// windows, and the prefabs to place.
/// </summary>
[Serializable]
public class UIEventWindowInfo
{
	[SerializeField]
	protected string m_WindowId;

	[SerializeField]
	protected string m_RootId;

	[SerializeField]
	protected bool m_AutoOpen;

	[SerializeField]
	protected bool m_AutoClose;

	[SerializeField]
	protected bool m_CheckWindowOpening;

	[SerializeField]
	protected bool m_Active = true;

	[SerializeField]
	protected List<AssetBundleUIEventWindowObject> m_Windows = new List<AssetBundleUIEventWindowObject>();

	public string WindowId
	{
		get
		{
			return m_WindowId;
		}
	}

	public string RootId
	{
		get
		{
			return m_RootId;
		}
	}

	public bool Active
	{
		get
		{
			return m_Active;
		}
	}

	public bool AutoOpen
	{
		get
		{
			return m_AutoOpen;
		}
	}

	public bool AutoClose
	{
		get
		{
			return m_AutoClose;
		}
	}

	public bool CheckWindowOpening
	{
		get
		{
			return m_CheckWindowOpening;
		}
	}

	public List<AssetBundleUIEventWindowObject> Windows
	{
		get
		{
			return m_Windows;
		}
	}
}
