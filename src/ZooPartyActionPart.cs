/*
 * Base for event parts that act, given a popup to close.
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using UnityEngine;


public abstract class ZooPartyActionPart : InGameEvents.EventPart
{
	public abstract void Perform(UIPopupWindow windowToClose);
}
