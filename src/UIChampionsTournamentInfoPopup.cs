/*
 * Info popup that locks match-3 input while it is open.
 */
using Match3Engine;
using UnityEngine;

public class UIChampionsTournamentInfoPopup : UIEventWindow
{
	public override void OpenWindow()
	{
		base.OpenWindow();
		// Lock and unlock run only when a ControlAssistant instance exists.
		if (ControlAssistant.main != null)
		{
			Match3Engine.ControlAssistant.LockInput();
		}
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		if (ControlAssistant.main != null)
		{
			Match3Engine.ControlAssistant.UnlockInput();
		}
	}
}
