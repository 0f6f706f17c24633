/*
 * Tutorial step that points at an active unlimited booster in the level task window. The click is
 * forwarded to that window, and escape is unblocked again.
 */
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;

public class UIFUEObjectUnlimitedBooster : UIFUEObject
{
	public override void OnOpen(string key, UIGameFUEWindow fueWindow)
	{
		LevelLoadController.LoadLevelBalance();
		int complexity = LevelLoadController.currLevelBalance.complexity;
		// Complexity 0 uses the plain window name; otherwise the complexity is appended, so 2
		// gives TasksForLevel2.
		string fueName = ((complexity == 0) ? "TasksForLevel" : ("TasksForLevel" + complexity));
		this._match3TaskWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIMatch3TaskWindow>(fueName, false);
		this._match3TaskWindow.PreventWindowEscape(true);
		// The highlight goes to the first active unlimited booster; if none is active,
		// _boosterType and the highlight position stay as they were.
		foreach (UIBoosterElement uiboosterElement in this._match3TaskWindow.boosterElements)
		{
			if (MonoSingleton<GameController>.Instance.IsActiveUnlimitedBooster(uiboosterElement.boosterType))
			{
				this._boosterType = uiboosterElement.boosterType;
				this._root.transform.position = uiboosterElement.transform.position;
				break;
			}
		}
		if (!string.IsNullOrEmpty(fueName))
		{
			MonoSingleton<StorageController>.Instance.data.fueData.SaveFue(fueName);
		}
		base.OnOpen(key, fueWindow);
	}

	public void OnBoosterButtonClick()
	{
		this._fueWindow.CloseWindow();
		this._match3TaskWindow.PreventWindowEscape(false);
		this._match3TaskWindow.OnBoosterButtonClick(this._boosterType);
	}

	private BoosterType _boosterType;

	private UIMatch3TaskWindow _match3TaskWindow;

	[SerializeField]
	private GameObject _root;
}
