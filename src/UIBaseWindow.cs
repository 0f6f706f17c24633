using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every window. A window lives under UIMainController's windows root (or under its parent
/// window), is found by nameId, and stays inactive until it is opened. Opening and closing go
/// through the states OpenAnimation -> Opened and CloseAnimation -> Closed; the final state comes
/// on a later frame, after the windowAnimation (when there is one) has finished playing.
/// </summary>
public class UIBaseWindow : MonoBehaviour
{
	public enum WindowState
	{
		Closed,
		OpenAnimation,
		Opened,
		CloseAnimation,
		Destroyed,
		/// <summary>
		/// Same value as Opened; some callers spell it in lower case.
		/// </summary>
		opened = Opened,
	}

	/// <summary>
	/// The name UIMainController finds the window by.
	/// </summary>
	public string nameId;

	/// <summary>
	/// The panel that holds the window's content; parts may shift it.
	/// </summary>
	public RectTransform windowBase;

	public UIBaseWindowAnimation windowAnimation;

	/// <summary>
	/// Art the window loads from the bundles when it is created.
	/// </summary>
	public UIAssetReferences assetReferences;

	/// <summary>
	/// Extra roots, found by name, that child windows can be placed under.
	/// </summary>
	public List<RectTransform> AdditionalRoots = new List<RectTransform>();

	/// <summary>
	/// A window that opens outside the window queue and is not counted as a dialog on top of the
	/// screen.
	/// </summary>
	public bool PreventQueue;

	protected bool _preventEscape;

	private WindowState _currentState = WindowState.Closed;

	private bool _created;

	private Coroutine _stateRoutine;

	private MonoBehaviour _stateRunner;

	private UIBaseWindow _parentWindow;

	private readonly List<UIBaseWindow> _childWindows = new List<UIBaseWindow>();

	public event Action OnWindowOpen;

	public event Action OnWindowClosed;

	public event Action<WindowState> OnCurrentWindowState;

	public WindowState CurrentState
	{
		get
		{
			return _currentState;
		}
	}

	public WindowState CurrentWindowState
	{
		get
		{
			return _currentState;
		}
	}

	public UIBaseWindow ParentWindow
	{
		get
		{
			return _parentWindow;
		}
		set
		{
			_parentWindow = value;
		}
	}

	/// <summary>
	/// Runs once, when UIMainController registers the window.
	/// </summary>
	protected virtual void CreateWindow()
	{
		_created = true;
	}

	internal void Create()
	{
		if (!_created)
		{
			if (assetReferences != null)
			{
				assetReferences.LoadAssets();
			}
			CreateWindow();
			_created = true;
		}
	}

	public virtual void OpenWindow()
	{
		Create();
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		if (MonoSingleton<UIMainController>.HasInstance && transform.parent == MonoSingleton<UIMainController>.Instance.windowsRoot)
		{
			transform.SetAsLastSibling();
		}
		StopStateRoutine();
		SwitchState(WindowState.OpenAnimation);
		EventHelper.SafeCall(OnWindowOpen);
		if (windowAnimation != null)
		{
			windowAnimation.PlayOpenAnimation();
		}
		// The window counts as opened on a later frame, once its animation (if any) has played.
		if (isActiveAndEnabled)
		{
			StartStateRoutine(WindowState.Opened);
		}
		else
		{
			SwitchState(WindowState.Opened);
		}
	}

	public virtual void CloseWindow()
	{
		if (_currentState == WindowState.Closed || _currentState == WindowState.CloseAnimation || _currentState == WindowState.Destroyed)
		{
			return;
		}
		StopStateRoutine();
		SwitchState(WindowState.CloseAnimation);
		EventHelper.SafeCall(OnWindowClosed);
		if (windowAnimation != null)
		{
			windowAnimation.PlayCloseAnimation();
		}
		if (isActiveAndEnabled)
		{
			StartStateRoutine(WindowState.Closed);
		}
		else
		{
			FinishClose();
		}
	}

	/// <summary>
	/// Opens the window through UIMainController's queue: it shows when the queued windows before
	/// it have closed.
	/// </summary>
	public void OpenWindowInQueue()
	{
		MonoSingleton<UIMainController>.Instance.AddWindowToQueue(this);
	}

	/// <summary>
	/// Opens with the open animation skipped.
	/// </summary>
	public void ShowWindowImmediately()
	{
		if (!IsWindowVisible())
		{
			OpenWindow();
		}
		if (windowAnimation != null)
		{
			windowAnimation.ShowImmediately();
		}
		if (_currentState == WindowState.OpenAnimation)
		{
			StopStateRoutine();
			SwitchState(WindowState.Opened);
		}
	}

	/// <summary>
	/// Closes with the close animation skipped.
	/// </summary>
	public void HideWindowImmediately()
	{
		if (IsWindowVisible())
		{
			CloseWindow();
		}
		if (windowAnimation != null)
		{
			windowAnimation.HideImmediately();
		}
		if (_currentState == WindowState.CloseAnimation)
		{
			StopStateRoutine();
			FinishClose();
		}
	}

	public virtual void SwitchState(WindowState state)
	{
		_currentState = state;
		if (MonoSingleton<UIMainController>.HasInstance)
		{
			MonoSingleton<UIMainController>.Instance.OnWindowStateChanged(this, state);
		}
		EventHelper.SafeCall(OnCurrentWindowState, state);
	}

	/// <summary>
	/// Shown or being shown.
	/// </summary>
	public bool IsWindowVisible()
	{
		return _currentState == WindowState.OpenAnimation || _currentState == WindowState.Opened;
	}

	public bool IsWindowCompletelyOpen()
	{
		return _currentState == WindowState.Opened;
	}

	public bool IsWindowCompletelyClosed()
	{
		return _currentState == WindowState.Closed || _currentState == WindowState.Destroyed;
	}

	public bool IsStateCallbackNull()
	{
		return OnCurrentWindowState == null;
	}

	/// <summary>
	/// While set, the back button does not close the window.
	/// </summary>
	public void PreventWindowEscape(bool prevent)
	{
		_preventEscape = prevent;
	}

	public virtual void TryCloseWindowByEscapeButton()
	{
		if (!_preventEscape)
		{
			CloseWindow();
		}
	}

	/// <summary>
	/// Closes this window and opens the named one (a level's window as the map's Play opens it, so
	/// past the last level the player is told there are no more).
	/// </summary>
	public void SwitchWindow(string windowName)
	{
		CloseWindow();
		UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow(windowName);
		if (window is UIMatch3TaskWindow)
		{
			MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").OnStartMatch3ButtonClick(Match3Engine.LevelLoadController.Match3Type, Match3Engine.LevelLoadController.LevelKey);
		}
		else if (window != null)
		{
			window.OpenWindow();
		}
	}

	/// <summary>
	/// Creates a window from a prefab under the additional root named rootId (this window's own
	/// transform when there is none), and keeps it as a child of this window.
	/// </summary>
	public T AddChildWindow<T>(T source, string rootId, Sibling sibling, bool active) where T : UIBaseWindow
	{
		Transform root = transform;
		if (!string.IsNullOrEmpty(rootId))
		{
			RectTransform additionalRoot = AdditionalRoots.Find(x => x != null && x.name == rootId);
			if (additionalRoot != null)
			{
				root = additionalRoot;
			}
		}
		T window = Instantiate(source, root, false);
		window.nameId = source.nameId;
		if (sibling == Sibling.SetAsFirstSibling)
		{
			window.transform.SetAsFirstSibling();
		}
		else
		{
			window.transform.SetAsLastSibling();
		}
		window.gameObject.SetActive(active);
		window.ParentWindow = this;
		_childWindows.Add(window);
		return window;
	}

	/// <summary>
	/// Adds a popup as a child of this window and registers it with UIMainController under its
	/// nameId. A prefab is instantiated; a window that is already registered is used as it is.
	/// With setParent the popup is placed under this window.
	/// </summary>
	public UIBaseWindow AddChildPopup(UIBaseWindow popup, bool setParent = true)
	{
		UIMainController controller = MonoSingleton<UIMainController>.Instance;
		UIBaseWindow window = popup;
		if (!controller.IsRegistered(popup))
		{
			window = Instantiate(popup, setParent ? transform : controller.windowsRoot, false);
			window.nameId = popup.nameId;
			window.gameObject.SetActive(false);
		}
		else if (setParent)
		{
			window.transform.SetParent(transform, false);
		}
		window.ParentWindow = this;
		if (!_childWindows.Contains(window))
		{
			_childWindows.Add(window);
		}
		if (!controller.IsRegistered(window))
		{
			controller.AddWindow(window);
		}
		return window;
	}

	public T GetChildWindow<T>() where T : UIBaseWindow
	{
		_childWindows.RemoveAll(x => x == null);
		for (int i = 0; i < _childWindows.Count; i++)
		{
			T window = _childWindows[i] as T;
			if (window != null)
			{
				return window;
			}
		}
		return GetComponentInChildren<T>(true);
	}

	/// <summary>
	/// Drops the child and destroys it.
	/// </summary>
	public void RemoveChildWindow(UIBaseWindow window)
	{
		if (window == null)
		{
			return;
		}
		_childWindows.Remove(window);
		window.ParentWindow = null;
		if (MonoSingleton<UIMainController>.HasInstance)
		{
			MonoSingleton<UIMainController>.Instance.RemoveWindow(window);
		}
		else
		{
			Destroy(window.gameObject);
		}
	}

	/// <summary>
	/// The state routine runs on UIMainController, so a window that stops its own coroutines right
	/// after closing (the level-complete window does) still comes to its final state.
	/// </summary>
	private void StartStateRoutine(WindowState finalState)
	{
		_stateRunner = MonoSingleton<UIMainController>.HasInstance ? MonoSingleton<UIMainController>.Instance : (MonoBehaviour)this;
		_stateRoutine = _stateRunner.StartCoroutine(FinishStateRoutine(finalState));
	}

	private IEnumerator FinishStateRoutine(WindowState finalState)
	{
		// The animation gets at least one frame to start.
		yield return null;
		while (windowAnimation != null && windowAnimation.IsAnimationPlaying())
		{
			yield return null;
		}
		_stateRoutine = null;
		if (finalState == WindowState.Closed)
		{
			FinishClose();
		}
		else
		{
			SwitchState(finalState);
		}
	}

	private void FinishClose()
	{
		gameObject.SetActive(false);
		SwitchState(WindowState.Closed);
	}

	private void StopStateRoutine()
	{
		if (_stateRoutine != null)
		{
			_stateRunner.StopCoroutine(_stateRoutine);
			_stateRoutine = null;
		}
	}

	private void OnDestroy()
	{
		StopStateRoutine();
		_currentState = WindowState.Destroyed;
		EventHelper.SafeCall(OnCurrentWindowState, WindowState.Destroyed);
		if (MonoSingleton<UIMainController>.HasInstance)
		{
			MonoSingleton<UIMainController>.Instance.OnWindowDestroyed(this);
		}
	}
}
