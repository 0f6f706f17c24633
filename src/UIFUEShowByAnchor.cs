/*
 * Tutorial step that opens after a delay and places the current stage's mask at a UI anchor. Close
 * shows the event popup.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using InGameEvents;
using UnityEngine;

public class UIFUEShowByAnchor : UIFUEObject
{
	public override void OnOpen(string key, UIGameFUEWindow fueWindow)
	{
		InvokeHelper.Invoke(this.OpenRoutine(key, fueWindow));
	}

	private IEnumerator OpenRoutine(string key, UIGameFUEWindow fueWindow)
	{
		yield return new WaitForSeconds(this.delay);
		base.OnOpen(key, fueWindow);
		FUEShowMaskAction component = this.stages[this.currentStage].stageElements.GetComponent<FUEShowMaskAction>();
		// anchorIds is indexed by stage, so it needs an entry for each stage used.
		component.root.transform.position = MonoSingleton<UIMainController>.Instance.anchorController.GetPosition(this.anchorIds[this.currentStage]);
		yield break;
	}

	public void Close()
	{
		// When the tutorial window is not visible, everything is skipped, including the event
		// popup.
		if (!this._fueWindow.IsWindowVisible())
		{
			return;
		}
		this._fueWindow.CloseWindow();
		EventItem byKey = MonoSingleton<GameController>.Instance.EventController.GetByKey(this.eventKey);
		byKey.ShowPopup();
	}

	public string[] anchorIds;

	public string eventKey;

	public float delay = 0.5f;
}
