/*
 * Shows a separate start popup the first time it is asked while the start cutscene is unviewed,
 * and marks it viewed; later calls get the cached main popup.
 */
using System;
using UnityEngine;

[Serializable]
public class StartPopupPart : PopupPart
{
	public string startPopupName;

	protected StartCutscenePart m_startCutscenePart;

	public override void OnInit()
	{
		base.OnInit();
		m_startCutscenePart = EventItem.GetPart<StartCutscenePart>();
	}

	public override UIEventWindow GetSpecialEventPopup()
	{
		if (!m_startCutscenePart.Viewed)
		{
			m_startCutscenePart.Viewed = true;
			return LoadPrefab(startPopupName);
		}
		return base.GetSpecialEventPopup();
	}
}
