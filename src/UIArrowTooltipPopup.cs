using Assets.Scripts.Core;
using UnityEngine;

/// <summary>
/// Arrow over the play button that guides a new player into the match-3 levels: shown while the
/// player's level is at most maxLevel and no other dialog is open over the main screen, hidden
/// otherwise. CheckState re-evaluates this.
/// </summary>
public class UIArrowTooltipPopup : UIPopupWindow
{
	public int maxLevel = 3;

	public void CheckState()
	{
		bool show = MonoSingleton<StorageController>.HasInstance
			&& MonoSingleton<StorageController>.Instance.Progress.Match3Level <= maxLevel
			&& MonoSingleton<UIMainController>.Instance.ActiveWindowsCount <= (IsWindowVisible() ? 2 : 1);
		if (show && !IsWindowVisible())
		{
			OpenWindow();
		}
		else if (!show && IsWindowVisible())
		{
			CloseWindow();
		}
	}
}
