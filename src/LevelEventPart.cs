/*
 * Ties an event to one match-3 level track, identified by key and type. It seeds a max level for
 * the track when none is set, and can reset the player's track to level 1 on start. After updates
 * for a matching level it shows the event popup, deferring it while the action manager is running.
 * Progress is saved and loaded with the event.
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using System;

[Serializable]
public class LevelEventPart : InGameEvents.EventPart
{
	public AdditionalMatch3Data match3Data;

	public bool clearOnStart;

	public int Progress { get; set; }

	public int LastLevel { get; set; }

	public override void OnInit()
	{
		GameSettings gameSettings = ResourceManager.GetGameSettings();
		int maxMatch3Level = gameSettings.GetMaxMatch3Level(match3Data.type, match3Data.key);
		if (maxMatch3Level == 0)
		{
			gameSettings.AddMaxMatch3Level(match3Data.type, match3Data.key, match3Data.level);
		}
		LastLevel = GetCurrentLevel();
	}

	public int GetCurrentLevel()
	{
		int match3Level = MonoSingleton<GameController>.Instance.GetMatch3Level(match3Data.key, match3Data.type);
		// One below the stored level: a stored level of 5 gives 4.
		return match3Level - 1;
	}

	public override void StartEvent()
	{
		base.StartEvent();
		if (clearOnStart)
		{
			AdditionalMatch3Data match3Data = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.progressData.GetMatch3Data(this.match3Data.key, this.match3Data.type);
			// This local shadows the field; the line writes level 1 into the cached progress entry
			// for the same key and type.
			match3Data.level = 1;
		}
	}

	public override void UpdateEvent()
	{
		base.UpdateEvent();
		var match3Type = LevelLoadController.Match3Type;
		var levelKey = LevelLoadController.LevelKey;
		if (match3Data.key == levelKey && match3Data.type == match3Type)
		{
			bool win = MonoSingleton<GameController>.Instance.GetWinningStreakValue() != 0;
			UpdateFromLevel(win);
		}
	}

	protected virtual void UpdateFromLevel(bool win)
	{
		if (!MonoSingleton<ActionManager>.Instance.IsRunning)
		{
			EventItem.ShowPopup();
		}
		else
		{
			ActionManager.AddOnFinishCallback(EventItem.ShowPopup);
		}
	}

	public override void Load(EventData.SEvent sEvent)
	{
		base.Load(sEvent);
		Progress = sEvent.progress;
	}

	public override void Save(EventData.SEvent sEvent)
	{
		sEvent.progress = Progress;
		base.Save(sEvent);
	}
}
