using System;
using System.Collections;
using System.Collections.Generic;
using CanvasRendererMode;
using UnityEngine;

/// <summary>
/// The window manager on the UI canvas. Windows are found by name: first among the windows it
/// holds (those placed under windowsRoot in the scene and those created since), then in the popup
/// databases, whose entry gives the window prefab; that prefab is instantiated under windowsRoot,
/// inactive, and registered under the name. popupDatabase comes from the "ui_main" bundle
/// (LoadUIBundleTask); the built-in database serves the windows needed before the bundles are
/// loaded and is read from Resources when the scene gives none.
/// It also keeps the list of open windows, the window queue (one queued window shows at a time)
/// and the back button, which goes to the window in front.
/// </summary>
public class UIMainController : MonoSingleton<UIMainController>
{
	/// <summary>
	/// Windows from the UI bundle; set by LoadUIBundleTask.
	/// </summary>
	public PopupDatabase popupDatabase;

	/// <summary>
	/// Windows shipped with the application (start screen, loading screen, connection and update
	/// popups).
	/// </summary>
	[SerializeField]
	private PopupDatabase builtInPopupDatabase;

	public Transform windowsRoot;

	public Transform poolContainer;

	public UIAnchorController anchorController;

	public CanvasRendererModeController CanvasRendererModeController;

	private Canvas _canvas;

	private readonly Dictionary<string, UIBaseWindow> _windows = new Dictionary<string, UIBaseWindow>();

	private readonly List<UIBaseWindow> _activeWindows = new List<UIBaseWindow>();

	private readonly List<UIBaseWindow> _windowsQueue = new List<UIBaseWindow>();

	private UIBaseWindow _queuedWindow;

	public static event Action<string> OnWindowAdded;

	public static event Action<string> OnWindowRemoved;

	public static event Action<UIBaseWindow> OnWindowOpened;

	public static event Action<UIBaseWindow> OnWindowClosed;

	public Canvas Canvas
	{
		get
		{
			if (_canvas == null)
			{
				_canvas = GetComponent<Canvas>();
			}
			return _canvas;
		}
	}

	/// <summary>
	/// Windows shown or being shown.
	/// </summary>
	public int ActiveWindowsCount
	{
		get
		{
			_activeWindows.RemoveAll(x => x == null);
			return _activeWindows.Count;
		}
	}

	protected override void Init()
	{
		base.Init();
		DontDestroyOnLoad(gameObject);
		// The roots must lie under this canvas; anything else (unset, or an object elsewhere) is
		// replaced by the canvas itself and a pool object under it.
		if (windowsRoot == null || !windowsRoot.IsChildOf(transform))
		{
			windowsRoot = transform;
		}
		if (poolContainer == null || !poolContainer.IsChildOf(transform))
		{
			poolContainer = new GameObject("Pool").transform;
			poolContainer.SetParent(transform, false);
			poolContainer.gameObject.SetActive(false);
		}
		if (anchorController == null)
		{
			anchorController = GetComponent<UIAnchorController>();
			if (anchorController == null)
			{
				anchorController = gameObject.AddComponent<UIAnchorController>();
			}
		}
		if (CanvasRendererModeController == null)
		{
			CanvasRendererModeController = GetComponent<CanvasRendererModeController>();
		}
		if (builtInPopupDatabase == null || builtInPopupDatabase.popups == null || builtInPopupDatabase.popups.Count == 0)
		{
			builtInPopupDatabase = Resources.Load<PopupDatabase>(PopupDatabase.NAME);
		}
		// Windows placed in the scene under the root.
		UIBaseWindow[] sceneWindows = windowsRoot.GetComponentsInChildren<UIBaseWindow>(true);
		for (int i = 0; i < sceneWindows.Length; i++)
		{
			if (!string.IsNullOrEmpty(sceneWindows[i].nameId) && !HasWindow(sceneWindows[i].nameId))
			{
				AddWindow(sceneWindows[i]);
				// A window the scene shows from the start (a direct child of the root) counts as
				// opened.
				if (sceneWindows[i].transform.parent == windowsRoot && sceneWindows[i].gameObject.activeInHierarchy)
				{
					sceneWindows[i].ShowWindowImmediately();
				}
			}
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			UIBaseWindow window = GetLastWindow(true);
			if (window != null)
			{
				window.TryCloseWindowByEscapeButton();
			}
		}
	}

	public bool HasWindow(string windowName)
	{
		UIBaseWindow window;
		if (windowName != null && _windows.TryGetValue(windowName, out window))
		{
			if (window != null)
			{
				return true;
			}
			_windows.Remove(windowName);
		}
		return false;
	}

	internal bool IsRegistered(UIBaseWindow window)
	{
		UIBaseWindow registered;
		return window != null && window.nameId != null && _windows.TryGetValue(window.nameId, out registered) && registered == window;
	}

	public UIBaseWindow GetWindow(string windowName, bool logError = true)
	{
		return GetWindow<UIBaseWindow>(windowName, logError);
	}

	/// <summary>
	/// The window of this name; it is created from the popup databases the first time. Null (and
	/// an error in the log unless logError is false) when no window has this name or it is not a T.
	/// </summary>
	public T GetWindow<T>(string windowName, bool logError = true) where T : UIBaseWindow
	{
		if (HasWindow(windowName))
		{
			T window = _windows[windowName] as T;
			if (window == null && logError)
			{
				Debug.LogErrorFormat("Window {0} is not a {1}", windowName, typeof(T).Name);
			}
			return window;
		}
		T source = FindSource<T>(windowName);
		if (source == null)
		{
			if (logError)
			{
				Debug.LogErrorFormat("Window {0} not found", windowName);
			}
			return null;
		}
		T created = CreateWindowFromPrefab(source, windowName, -1);
		AddWindow(created);
		return created;
	}

	/// <summary>
	/// Creates the window when needed and hands it to onLoaded; onClose runs each time it closes.
	/// </summary>
	public void LoadWindow<T>(string windowName, Action<T> onLoaded, Action onClose) where T : UIBaseWindow
	{
		T window = GetWindow<T>(windowName);
		if (window == null)
		{
			return;
		}
		if (onClose != null)
		{
			window.OnWindowClosed += onClose;
		}
		EventHelper.SafeCall(onLoaded, window);
	}

	/// <summary>
	/// Instantiates a window prefab under windowsRoot (at siblingIndex, or last for -1), inactive,
	/// under the prefab's nameId; registers it when addWindow is set.
	/// </summary>
	public T LoadWindowByPrefab<T>(T prefab, bool addWindow, int siblingIndex) where T : UIBaseWindow
	{
		T window = CreateWindowFromPrefab(prefab, prefab.nameId, siblingIndex);
		if (addWindow)
		{
			AddWindow(window);
		}
		return window;
	}

	public void AddWindow(UIBaseWindow window)
	{
		if (window == null || string.IsNullOrEmpty(window.nameId))
		{
			Debug.LogError("A window needs a nameId to be added");
			return;
		}
		_windows[window.nameId] = window;
		window.Create();
		EventHelper.SafeCall(OnWindowAdded, window.nameId);
	}

	/// <summary>
	/// Forgets the window and destroys it.
	/// </summary>
	public void RemoveWindow(UIBaseWindow window)
	{
		if (window == null)
		{
			return;
		}
		Forget(window);
		Destroy(window.gameObject);
	}

	public void RemoveWindowFromQueue(UIBaseWindow window)
	{
		_windowsQueue.Remove(window);
	}

	/// <summary>
	/// True when no queued window is showing or waiting.
	/// </summary>
	public bool IsEmptyQuenue()
	{
		_windowsQueue.RemoveAll(x => x == null);
		return _queuedWindow == null && _windowsQueue.Count == 0;
	}

	/// <summary>
	/// The window in front among those still shown; null when none is. A window inside a popup (a
	/// daily task's row) is a part of it and closes with it, so it is not one in front. Under the
	/// guide: a tutorial's guide is passed over, as Back goes to the window it guides.
	/// </summary>
	public UIBaseWindow GetLastWindow(bool underTheGuide = false)
	{
		_activeWindows.RemoveAll(x => x == null);
		UIBaseWindow front = null;
		for (int i = 0; i < _activeWindows.Count; i++)
		{
			UIBaseWindow window = _activeWindows[i];
			if (!(underTheGuide && window is UIGameFUEWindow) && window.transform.parent.GetComponentInParent<UIPopupWindow>(true) == null && (front == null || IsDrawnOver(window.transform, front.transform)))
			{
				front = window;
			}
		}
		return front;
	}

	/// <summary>
	/// True when a is drawn over b: later in the hierarchy, where a window's content (the windows
	/// placed inside it) is drawn after it and before the windows that follow it.
	/// </summary>
	private static bool IsDrawnOver(Transform a, Transform b)
	{
		if (b.IsChildOf(a))
		{
			return false;
		}
		if (a.IsChildOf(b))
		{
			return true;
		}
		while (a.parent != null && !b.IsChildOf(a.parent))
		{
			a = a.parent;
		}
		while (b.parent != a.parent)
		{
			b = b.parent;
		}
		return a.GetSiblingIndex() > b.GetSiblingIndex();
	}

	/// <summary>
	/// Closes every open window except those marked IUIDisableAutoClose and those still opening: a
	/// window that the action closing the others has just brought up (a reward it earned) stays.
	/// </summary>
	public void AutoCloseAllWindow()
	{
		CloseAll(null);
	}

	/// <summary>
	/// Closes every open window except those marked IUIDisableAutoClose, those still opening and
	/// those of type T.
	/// </summary>
	public void AutoCloseAllWindow<T>() where T : UIBaseWindow
	{
		CloseAll(typeof(T));
	}

	public void ShowQuitGameWindow()
	{
		UIQuitGamePopup window = GetWindow<UIQuitGamePopup>(UIConstants.POPUP_QUIT_GAME);
		if (window != null && !window.IsWindowVisible())
		{
			window.OpenWindow();
		}
	}

	internal void AddWindowToQueue(UIBaseWindow window)
	{
		if (window == null || window.IsWindowVisible() || _windowsQueue.Contains(window) || window == _queuedWindow)
		{
			return;
		}
		_windowsQueue.Add(window);
		OpenNextInQueue();
	}

	internal void OnWindowStateChanged(UIBaseWindow window, UIBaseWindow.WindowState state)
	{
		if (state == UIBaseWindow.WindowState.OpenAnimation)
		{
			_activeWindows.Remove(window);
			// A popup waits for the player's answer: the map's main window (opened once the start has
			// loaded it) opens behind the popups shown in front.
			int index = _activeWindows.Count;
			while (window is UIGameWindow && index > 0 && _activeWindows[index - 1] is UIPopupWindow
				&& _activeWindows[index - 1].IsWindowVisible() && _activeWindows[index - 1].transform.parent == window.transform.parent)
			{
				window.transform.SetSiblingIndex(_activeWindows[--index].transform.GetSiblingIndex());
			}
			_activeWindows.Insert(index, window);
			EventHelper.SafeCall(OnWindowOpened, window);
		}
		else if (state == UIBaseWindow.WindowState.Closed)
		{
			_activeWindows.Remove(window);
			EventHelper.SafeCall(OnWindowClosed, window);
			if (window == _queuedWindow)
			{
				_queuedWindow = null;
				OpenNextInQueue();
			}
		}
	}

	internal void OnWindowDestroyed(UIBaseWindow window)
	{
		Forget(window);
	}

	private void Forget(UIBaseWindow window)
	{
		_activeWindows.Remove(window);
		_windowsQueue.Remove(window);
		if (window.nameId != null && _windows.TryGetValue(window.nameId, out UIBaseWindow registered) && ReferenceEquals(registered, window))
		{
			_windows.Remove(window.nameId);
			EventHelper.SafeCall(OnWindowRemoved, window.nameId);
		}
		if (ReferenceEquals(window, _queuedWindow))
		{
			_queuedWindow = null;
			if (this != null && isActiveAndEnabled)
			{
				StartCoroutine(OpenNextInQueueNextFrame());
			}
		}
	}

	private void OpenNextInQueue()
	{
		if (_queuedWindow != null)
		{
			return;
		}
		_windowsQueue.RemoveAll(x => x == null);
		if (_windowsQueue.Count == 0)
		{
			return;
		}
		_queuedWindow = _windowsQueue[0];
		_windowsQueue.RemoveAt(0);
		_queuedWindow.OpenWindow();
	}

	private IEnumerator OpenNextInQueueNextFrame()
	{
		yield return null;
		OpenNextInQueue();
	}

	private void CloseAll(Type exceptType)
	{
		_activeWindows.RemoveAll(x => x == null);
		List<UIBaseWindow> windows = new List<UIBaseWindow>(_activeWindows);
		for (int i = windows.Count - 1; i >= 0; i--)
		{
			UIBaseWindow window = windows[i];
			if (window is IUIDisableAutoClose || window.CurrentState == UIBaseWindow.WindowState.OpenAnimation)
			{
				continue;
			}
			if (exceptType != null && exceptType.IsInstanceOfType(window))
			{
				continue;
			}
			window.CloseWindow();
		}
	}

	private T FindSource<T>(string windowName) where T : UIBaseWindow
	{
		int index;
		T source = null;
		if (popupDatabase != null && popupDatabase.popups != null)
		{
			source = popupDatabase.GetWindow<T>(windowName, out index);
		}
		if (source == null && builtInPopupDatabase != null && builtInPopupDatabase.popups != null)
		{
			source = builtInPopupDatabase.GetWindow<T>(windowName, out index);
		}
		return source;
	}

	private T CreateWindowFromPrefab<T>(T prefab, string windowName, int siblingIndex) where T : UIBaseWindow
	{
		T window = Instantiate(prefab, windowsRoot, false);
		window.name = windowName;
		window.nameId = windowName;
		if (siblingIndex >= 0)
		{
			window.transform.SetSiblingIndex(siblingIndex);
		}
		else
		{
			window.transform.SetAsLastSibling();
		}
		window.gameObject.SetActive(false);
		return window;
	}
}
