using System;
using System.Collections;

/// <summary>
/// A window opened with a callback that learns how it was closed. CloseWindow(parameters) hands
/// the callback over once and forgets it; a plain CloseWindow calls it only where the window's own
/// CloseWindow does.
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
	/// Closes the window, then calls the callback of this opening once: with the parameters the
	/// window's own CloseWindow hands it (a reward popup's Accepted), else with these. A callback
	/// set while closing (the window opened again) is kept.
	/// </summary>
	public void CloseWindow(PopupCallbackParameters parameters)
	{
		Action<PopupCallbackParameters> callback = _callback, handedOver = p => parameters = p;
		_callback = handedOver;
		CloseWindow();
		if (_callback == handedOver)
		{
			_callback = null;
		}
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
