/*
 * Keeps a fixed list of SchedulableFUE entries built at construction from game settings and the
 * match-3 FUE storage. TryScheduleNewFUE adds the names of entries whose schedule predicate holds
 * to the persisted ScheduledFUEs collection. TryShowScheduledFUE later removes one scheduled name
 * whose show predicate holds and opens the GameFUE window to load it. The scheduled state lives in
 * StorageController progress, not in this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;

public class FUEController
{
	private List<SchedulableFUE> _schedulableFUEs = new List<SchedulableFUE>();


	public FUEController()
	{
		InitSchedulableFUEs();
	}

	public void TryScheduleNewFUE()
	{
		foreach (SchedulableFUE sFue in _schedulableFUEs)
		{
			// The schedule predicate is not evaluated for names already scheduled.
			if (!IsFUEScheduled(sFue.Name) && sFue.ShouldScheduleFUE()) 
			{
				ScheduleFUE(sFue.Name);
			}
		}
	}

	public void TryShowScheduledFUE()
	{
		foreach (SchedulableFUE sFue in _schedulableFUEs)
		{
			if (IsFUEScheduled (sFue.Name) && sFue.ShouldShowFUE()) 
			{
				ClearScheduledFUE (sFue.Name);
				UIGameFUEWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
				if(!sFue.IsQuenueFUE)
					window.OpenWindow();
				else
					window.OpenWindowInQueue();
				
				window.LoadFUE(sFue.Name);
				// Stops after the first shown entry, so at most one FUE opens per call, chosen by
				// list order.
				break;
			}
		}
	}

	public void ScheduleFUE(string fueName)
	{
		// The Contains check keeps each name in the collection at most once.
		if (!MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Contains(fueName)) 
		{
			MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Add (fueName);
		}
	}

	public void ClearScheduledFUE(string fueName)
	{
		MonoSingleton<StorageController> .Instance.Progress.ScheduledFUEs.Remove (fueName);
	}

	public bool IsFUEScheduled(string fueName)
	{
		return MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Contains (fueName);
	}

	public string GetUnlockBoosterFUEKey(BoosterType boosterType)
	{
		// The enum member's name is lowercased and appended after unlock_booster_.
		return string.Format("unlock_booster_{0}", boosterType.ToString().ToLower());
	}

	void InitSchedulableFUEs()
	{
		GameSettings gameSettings = ResourceManager.GetGameSettings();
		if(!string.IsNullOrEmpty(gameSettings.fueRecustomizationName))
			_schedulableFUEs.Add(new SchedulableFUE(gameSettings.fueRecustomizationName, () => {
				// Schedules one level after the configured one, e.g. a configured level of 5
				// matches when the current match-3 level is 6.
				return MonoSingleton<GameController>.Instance.GetMatch3Level() == gameSettings.fueRecustomizationMatch3Level + 1;
			}, () => {
				return MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(gameSettings.fueRecustomizationBuildingName).IsCustomizable();
			}, false));
	

		if(!string.IsNullOrEmpty(gameSettings.fueHistoryPhotosName))
			_schedulableFUEs.Add(new SchedulableFUE(gameSettings.fueHistoryPhotosName, () => {
				return MonoSingleton<GameController>.Instance.GetMatch3Level() == gameSettings.fueHistoryPhotosMatch3Level + 1;
			}, () => {
				return true;
			}, false));


		FueMatch3Storage fueMatch3Storage = ResourceManager.GetGameFueStorage();
		if(fueMatch3Storage != null)
		{
			for(int i = 0; i < fueMatch3Storage.fues.Count; i ++)
			{
				FUEMatch3Data fueData = fueMatch3Storage.fues[i];

				_schedulableFUEs.Add(new SchedulableFUE(fueData.name, () => {
					// Only the first condition is checked; fueData is declared inside the loop, so
					// each closure sees its own entry.
					return fueData.conditions[0].level == MonoSingleton<GameController>.Instance.GetMatch3Level(fueData.conditions[0].match3Key, fueData.conditions[0].match3Type);  
				}, () => {
					return !MonoSingleton<StorageController>.Instance.data.fueData.IsFueCompleted(fueData.name);
				}, fueData.quenue));
			}
		}

	}
}
