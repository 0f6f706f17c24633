/*
 * Ends the window's event by zeroing its end date, then refreshes events.
 */
using UnityEngine;

public class EndEventItem : MonoBehaviour
{
	public UIEventWindow eventWindow;

	public void EndEvent()
	{
		eventWindow.Item.EndDate = 0;
		MonoSingleton<GameController>.Instance.EventController.UpdateEvents();
	}
}
