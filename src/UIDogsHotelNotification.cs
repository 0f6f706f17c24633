/*
 * Selecting it starts the event's cutscene until that is viewed, then opens the event popup
 * instead.
 */
using InGameEvents;

public class UIDogsHotelNotification : UIRewardEventNotification
{
	public override void OnSelect()
	{
		StartCutscenePart part = (m_Item as SpecialEventItem).GetPart<StartCutscenePart>();
		if (part.Viewed == false)
		{
			part.StartEvent();
		}
		else
		{
			m_Item.ShowPopup();
		}
	}
}
