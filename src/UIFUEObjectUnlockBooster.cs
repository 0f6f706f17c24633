/*
 * Tutorial step for unlocking the configured booster in the level task window, reporting start and
 * finish tutorial analytics around the click.
 */
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;

public class UIFUEObjectUnlockBooster : UIFUEObject
{
	public override void OnOpen(string key, UIGameFUEWindow fueWindow)
	{
		LevelLoadController.LoadLevelBalance();
		int complexity = LevelLoadController.currLevelBalance.complexity;
		string text = (complexity == 0) ? "TasksForLevel" : ("TasksForLevel" + complexity);
		this._match3TaskWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIMatch3TaskWindow>(text, false);
		this._match3TaskWindow.PreventWindowEscape(true);
		// The key is kept so the finish event, fue_<key>_finish, uses the same name as the start
		// event.
		this._fueName = key;
		string analyticsKey = string.Format("fue_{0}_start", key);
		MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(delegate(ITutorialHandler x)
		{
			x.TutorialSequence(analyticsKey);
		});
		base.OnOpen(key, fueWindow);
	}

	public void OnBoosterButtonClick()
	{
		this._fueWindow.CloseWindow();
		// Escape stays blocked from opening until this click, then is re-allowed before the click
		// is forwarded.
		this._match3TaskWindow.PreventWindowEscape(false);
		this._match3TaskWindow.OnBoosterButtonClick(this.boosterType);
		string analyticsKey = string.Format("fue_{0}_finish", this._fueName);
		MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(delegate(ITutorialHandler x)
		{
			x.TutorialSequence(analyticsKey);
		});
	}

	public BoosterType boosterType;

	private string _fueName;

	private UIMatch3TaskWindow _match3TaskWindow;
}
