/*
 * Opens a UI window by name, either immediately or through the window queue. When no window has
 * that name, it logs an error instead.
 */
using UnityEngine;

public class OpenPopupAction : MonoBehaviour
{
	public void OpenPopup(string popupName)
	{
		UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow(popupName, false);
		if (window == null)
		{
			Debug.LogErrorFormat("Not found window {0}", new object[]
			{
				popupName
			});
			return;
		}
		window.OpenWindow();
	}

	public void OpenPopupInQuenue(string popupName)
	{
		UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow(popupName, false);
		if (window == null)
		{
			Debug.LogErrorFormat("Not found window {0}", new object[]
			{
				popupName
			});
			return;
		}
		window.OpenWindowInQueue();
	}
}
