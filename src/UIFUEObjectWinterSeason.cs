/*
 * Tutorial actions for a battle pass event looked up by eventId: close windows, claim its first
 * reward, or open its shop from the popup.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

public class UIFUEObjectWinterSeason : UIFUEObject
{
	public void ClosePopup()
	{
		MonoSingleton<UIMainController>.Instance.AutoCloseAllWindow();
	}

	public void RecieveFirstReward()
	{
		this.eventItem = (MonoSingleton<GameController>.Instance.EventController.GetByKey(this.eventId) as InGameEvents.CompositeEventItem);
		this.part = this.eventItem.GetPart<InGameEvents.BattlePassPart>();
		this.popup = (this.eventItem.GetSpecialEventPopup() as UIBattlePassPopup);
		// Claims reward index 0; the popup refresh and the stage switch wait for the callback.
		this.part.ReciveReward(0, new Action(this.OnRewardRecieved));
	}

	public void OnRewardRecieved()
	{
		this.popup.UpdateRewards();
		base.SwitchStage(this.stage);
	}

	public void OpenShopPopup()
	{
		this.eventItem = (MonoSingleton<GameController>.Instance.EventController.GetByKey(this.eventId) as InGameEvents.CompositeEventItem);
		this.part = this.eventItem.GetPart<InGameEvents.BattlePassPart>();
		this.popup = (this.eventItem.GetSpecialEventPopup() as UIBattlePassPopup);
		UnloadTextureOnDisable component = this.popup.GetComponent<UnloadTextureOnDisable>();
		// When that component is present, texture unloading on disable is turned off for this
		// popup before OnKeyClick.
		if (component)
		{
			component.Disabled = true;
		}
		this.popup.OnKeyClick();
	}

	public int stage = 3;

	public string eventId;

	private UIBattlePassPopup popup;

	private InGameEvents.CompositeEventItem eventItem;

	private InGameEvents.BattlePassPart part;
}
