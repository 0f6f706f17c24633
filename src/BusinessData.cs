/*
 * Saves and restores the build manager's business items and its available and upgradeFUEWatched
 * flags. Update merges one record per item into the list by name, skipping Unknown and Gift items;
 * it fills startTime only for timed items, counter and day only for daily items, and the build
 * zone only when the item is built. Apply copies the flags back, then restores saved fields onto
 * the items it finds by id.
 */
using System.Collections.Generic;
using Business;
using UnityEngine;

[System.Serializable]
public class BusinessData : BaseData
{
	[System.Serializable]
	public struct BusinessItem
	{
		public string name;
		public Business.BusinessItem.State state;
		public int startTime;
		public int counter;
		public int day;
		public int buildZoneID;
		public int level;
		public int currentProgress;
	}
	
	public List<BusinessItem> business = new List<BusinessItem>();
	public bool available;
	public bool upgradeFUEWatched;

	public BusinessData()
	{
	}

	public override void Update()
	{
		base.Update();
		Business.BuildManager manager = MonoSingleton<GameController>.Instance.BuildManager;
		available = manager.available;
		upgradeFUEWatched = manager.upgradeFUEWatched;

		// The list is merged, not cleared, so an item that later drops out or turns Unknown or
		// Gift keeps its last saved record.
		foreach (var bi in MonoSingleton<GameController>.Instance.BuildManager.items)
		{
			if (bi.CurrentState == Business.BusinessItem.State.Unknown)
				continue;
			if (bi.CurrentState == Business.BusinessItem.State.Gift)
				continue;

			BusinessData.BusinessItem businessItemData = new BusinessData.BusinessItem();
			businessItemData.name = bi.id;
			businessItemData.state = bi.CurrentState;
			if (bi is TimedBusinessItem)
			{
				businessItemData.startTime = ((TimedBusinessItem)bi).StartTime;
			}

			if (bi is DailyBusinessItem)
			{
				businessItemData.counter = ((DailyBusinessItem)bi).Counter;
				businessItemData.day = ((DailyBusinessItem)bi).Day;
			}

			if (bi.CurrentState == Business.BusinessItem.State.Built)
			{
				businessItemData.buildZoneID = bi.BuildZoneID;
			}

			businessItemData.level = bi.CurrentLevel;
			var upgradable = bi.GetCurrentUpgradeItem();

			if (upgradable != null)
			{
				businessItemData.currentProgress = upgradable.upgrade.currentProgress;
			}

			// Records are matched by name: a new name is appended, an existing one is replaced in
			// place.
			int i = business.FindIndex(x => x.name.Equals(businessItemData.name));
			if (i == -1)
			{
				business.Add(businessItemData);
			}
			else
			{
				BusinessItem oldBusinessItem = business[i];
				// A record saved as AvailableFree or Built must not move back to Available; for
				// example saved Built and now Available logs an error and leaves the old record
				// untouched.
				var wasFreeOrBuilt = oldBusinessItem.state == Business.BusinessItem.State.AvailableFree ||
				          business[i].state == Business.BusinessItem.State.Built;
				var blBusinessItemError =
					wasFreeOrBuilt && businessItemData.state == Business.BusinessItem.State.Available
					    || businessItemData.state == Business.BusinessItem.State.Unknown;
				if (blBusinessItemError)
				{
					//Запрещаем даунгрейд состояний
					Debug.LogError("Business Error");
					Debug.LogException(new System.Exception()); //Чтоб получить стэк
					continue;
				}

				business[i] = businessItemData;
			}
		}
	}

	public override void Apply()
	{
		base.Apply();
		// Returns before touching any flag when the manager or its item list is missing.
		if (MonoSingleton<GameController>.Instance.BuildManager == null)
		{
			return;
		}

		if (MonoSingleton<GameController>.Instance.BuildManager.items == null)
		{
			return;
		}

		MonoSingleton<GameController>.Instance.BuildManager.available = available;
		MonoSingleton<GameController>.Instance.BuildManager.upgradeFUEWatched = upgradeFUEWatched;
		foreach (var sItem in business)
		{
			Business.BusinessItem item = MonoSingleton<GameController>.Instance.BuildManager.GetItemById(sItem.name);
			if (item == null)
				continue;

			// The timed check comes first, so an item that matches both types only gets its start
			// time restored.
			if (item is TimedBusinessItem)
			{
				((TimedBusinessItem)item).StartTime = sItem.startTime;
			}
			else if (item is DailyBusinessItem)
			{
				((DailyBusinessItem)item).Day = sItem.day;
				((DailyBusinessItem)item).Counter = sItem.counter;
			}

			item.CurrentState = sItem.state;
			item.CurrentLevel = sItem.level;
			// For records not saved as Built this writes 0, because Update left buildZoneID at its
			// default.
			item.BuildZoneID = sItem.buildZoneID;
			// Looked up after CurrentLevel is set, so progress goes to the upgrade item of the
			// restored level.
			var upgradable = item.GetCurrentUpgradeItem();
			if (upgradable != null)
				upgradable.upgrade.currentProgress = sItem.currentProgress;
		}
	}
}
