/*
 * Stores a callback when the window opens and passes each clicked button's key string to it.
 */
using System;

public class UISelectorWindow : UIBaseWindow
{
	private Action<string> _callback;

	public void OpenWindow(Action<string> callback)
	{
		_callback = callback;
		OpenWindow();
	}

	public void OnButtonClick(string key)
	{
		_callback(key);
	}
}
