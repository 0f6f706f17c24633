using System;
using System.Collections;

/// <summary>
/// A window opened with a callback that learns how it was closed. CloseWindow(parameters) hands
/// the callback over once and forgets it; a plain CloseWindow closes without calling it.
/// </summary>
public class UIPopupWindow : UIBaseWindow
{
	protected Action<PopupCallbackParameters> _callback;

	/// <summary>
	/// Opens without a callback.
	/// </summary>
	public virtual void OpenPopup()
	{
		OpenPopup(null, false);
	}

	/// <summary>
	/// Keeps the callback and opens the window, through the window queue when queue is set.
	/// </summary>
	public virtual void OpenPopup(Action<PopupCallbackParameters> callback, bool queue = false)
	{
		_callback = callback;
		if (queue)
		{
			OpenWindowInQueue();
		}
		else
		{
			OpenWindow();
		}
	}

	/// <summary>
	/// Closes the window, then calls the callback of this opening with the parameters.
	/// </summary>
	public void CloseWindow(PopupCallbackParameters parameters)
	{
		Action<PopupCallbackParameters> callback = _callback;
		_callback = null;
		CloseWindow();
		EventHelper.SafeCall(callback, parameters);
	}

	public void ClosePopupAccepted()
	{
		CloseWindow(new PopupCallbackParameters
		{
			CallbackType = PopupCallbackType.Accepted
		});
	}

	public void ClosePopupDenied()
	{
		CloseWindow(new PopupCallbackParameters
		{
			CallbackType = PopupCallbackType.Denied
		});
	}

	/// <summary>
	/// The back button closes a popup as denied, unless escape is prevented.
	/// </summary>
	public override void TryCloseWindowByEscapeButton()
	{
		if (!_preventEscape)
		{
			ClosePopupDenied();
		}
	}

	/// <summary>
	/// Waits until the condition holds, checking it every interval seconds.
	/// </summary>
	protected IEnumerator WaitFor(Func<bool> condition, float interval)
	{
		return Match3Engine.Utils.WaitFor(condition, interval);
	}
}
