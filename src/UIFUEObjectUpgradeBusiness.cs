/*
 * Tutorial step that opens the journal's business tab and then advances one business item by a
 * play action.
 */
using Assets.Scripts.Core;
using Business;
using NewJournal;
using UnityEngine;

public class UIFUEObjectUpgradeBusiness : UIFUEObject
{
	public void OnOpenJournal()
	{
		base.SwitchStage(1);
		this._journalWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal", false);
		this._journalWindow.PreventWindowEscape(true);
		MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI", false).ForceOpenJournal();
		this.businessTab = (this._journalWindow.TabGroup.GetTab("Business") as UIBusinessTab);
		// Only when the Business tab exists as a UIBusinessTab is it opened and the upgrade
		// tutorial marked watched.
		if (this.businessTab)
		{
			this._journalWindow.TabGroup.OpenTab("Business");
			MonoSingleton<GameController>.Instance.BuildManager.upgradeFUEWatched = true;
			return;
		}
	}

	public void OnShowUpgradeProgress()
	{
		if (this.businessTab)
		{
			// Needs OnOpenJournal to have found the tab first; the item is then looked up by
			// itemName.
			this.uiItem = this.businessTab.Store.GetItemById(this.itemName);
			this.item = this.uiItem.Origin;
			this.OnPlayAction();
		}
	}

	public void OnPlayAction()
	{
		this._fueWindow.CloseWindow();
		this.item.IncreaseProgressByPlay();
	}

	public string itemName;

	private BusinessItem item;

	private UIBusinessItem uiItem;

	private UIQuestJournalWindow _journalWindow;

	private UIBusinessTab businessTab;
}
