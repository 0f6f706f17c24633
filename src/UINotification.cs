using UnityEngine;

/// <summary>
/// A red-dot badge: shown while its node (and, with a specialID, its item) has a notifier.
/// </summary>
public class UINotification : MonoBehaviour
{
	public UINotificationNames.Names notificationName;

	public string specialID;

	public GameObject badge;

	private UINotificationController _controller;

	private void OnEnable()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			_controller = MonoSingleton<GameController>.Instance.UINotificationController;
		}
		if (_controller != null)
		{
			_controller.OnNotifiersChanged += Refresh;
		}
		Refresh();
	}

	private void OnDisable()
	{
		if (_controller != null)
		{
			_controller.OnNotifiersChanged -= Refresh;
		}
	}

	private void Refresh()
	{
		if (badge != null)
		{
			badge.SetActive(_controller != null && _controller.HasNotifier(notificationName, specialID));
		}
	}
}
