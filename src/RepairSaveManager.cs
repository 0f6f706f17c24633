/*
 * Brings a loaded save in line with quest progress. The constructor fixes the current location and
 * day, and RepairSave then marks outdated quests complete before every status-based repair, so
 * buildings, unlocks, characters, waypoints and culling follow the corrected statuses. It also
 * copies extra match-3 levels into training and business upgrades, grows the booster arrays and
 * folds Materials into the main level and Stars. All steps share one try block, so the first
 * exception is logged and skips the rest. RepairFUE separately opens at most one pending tutorial
 * window.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Match3Engine;
using UnityEngine;
using Assets.Scripts.Quests;

using Assets.Scripts.Core;
using Culling;
using Facebook.Unity;
using Shop;
using Training;

public class RepairSaveManager
{
	public int locationIndex;
	public int currentDayId;

	/// <summary>
	/// Never reset, so the limit of one tip also covers direct calls to the public Show methods.
	/// </summary>
	private bool fueShown = false;

	public QuestsDatabase questsDatabase;

	/// <summary>
	/// The constructor replaces these lists with the database's own list objects, so these empty
	/// ones are discarded and both sides share the same lists.
	/// </summary>
	public List<QuestsDatabase.AreaQuest> animalQuests = new List<QuestsDatabase.AreaQuest>();
	public List<QuestsDatabase.CharacterQuest> characterQuests = new List<QuestsDatabase.CharacterQuest>();
	public List<QuestsDatabase.DisabledWaypoint> disabledWaypoints = new List<QuestsDatabase.DisabledWaypoint>();
	public List<QuestsDatabase.DisabledCulling> disabledCulling = new List<QuestsDatabase.DisabledCulling>();

	public RepairSaveManager(QuestsDatabase questsDatabase)
	{
		Chapter chapter = QuestSystem.Instance.GetCurrentChapter();
		locationIndex = chapter.LocationIndex;
		Day day = chapter.GetCurrentDay();
		// With no current day the chapter is advanced once; the next chapter must have a current
		// day, because day.Id is read without a check.
		if (day == null)
		{
			QuestSystem.Instance.NextChapter();
			chapter = QuestSystem.Instance.GetCurrentChapter();
			locationIndex = chapter.LocationIndex;
			day = chapter.GetCurrentDay();
		}
		currentDayId = day.Id;
		this.questsDatabase = questsDatabase;
		characterQuests = questsDatabase.characterQuests;
		animalQuests = questsDatabase.animalQuests;
		disabledWaypoints = questsDatabase.disabledWaypoints;
		disabledCulling = questsDatabase.disabledCulling;
	}

	public void RepairSave()
	{
		try
		{
			RepairQuests();
			RepairSaveByQuestInfo();
			RepairShopItems();
			RepairTrainingItems();
			RepairBussinesItems();
			RepairBoosters();
			MergeProgress();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// At most one tip opens per instance, because each tip sets fueShown; training is tried before
	/// sharing, and sharing before the shop.
	/// </summary>
	public void RepairFUE()
	{
		try
		{
		    ShowTrainingFUE();
		    ShowSharingFUE();
		    ShowShopFUE();
        }
		catch (Exception e)
		{
			Debug.Log(e);
		}
    }


    /// <summary>
    /// Only Available quests are touched: a quest in an earlier location, or in the current
    /// location on an earlier day, becomes Complete and makes its QuestsOnFinish successors
    /// Available. Example with locationIndex 2 and currentDayId 5: a location-1 quest completes, a
    /// location-2 day-3 quest completes, a location-2 day-5 quest stays.
    /// </summary>
    void RepairQuests()
	{
		foreach (KeyValuePair<string, Quest> q in QuestSystem.Instance.AllQuests)
		{
			Quest quest = q.Value;

			if (quest.Status != Quest.State.Available)
			{
				continue;
			}

            if (quest.ParentDay == null)
            {
                continue;
            }

			if (quest.ParentDay.ParentChapter == null)
			{
				continue;
			}

			if (quest.ParentDay.ParentChapter.LocationIndex < locationIndex)
			{
				quest.Status = Quest.State.Complete;
				for (int i = 0; i < quest.QuestsOnFinish.Count; i++)
				{
					string questName = quest.QuestsOnFinish[i];
					Quest qfin = QuestSystem.Instance.GetQuestByName(questName);
					if (qfin != null)
					{
						qfin.Status = Quest.State.Available;
					}
				}
			}

			// This check cannot also match a quest completed just above, since the location
			// comparisons exclude each other.
			if (quest.ParentDay.ParentChapter.LocationIndex == locationIndex)
			{
				int day = quest.ParentDay.Id;
				if (day < currentDayId)
				{
					quest.Status = Quest.State.Complete;
					for (int i = 0; i < quest.QuestsOnFinish.Count; i++)
					{
						string questName = quest.QuestsOnFinish[i];
						Quest qfin = QuestSystem.Instance.GetQuestByName(questName);
						if (qfin != null)
						{
							qfin.Status = Quest.State.Available;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Expects each questInfo id to name an existing quest, because its Status is read without a
	/// null check.
	/// </summary>
	void RepairSaveByQuestInfo()
	{
		List<QuestsDatabase.QuestInfo> questsInfos = questsDatabase.quests;
		for (int i = 0; i < questsInfos.Count; i++)
		{
			QuestsDatabase.QuestInfo questInfo = questsInfos[i];

			Quest quest = QuestSystem.Instance.GetQuestByName(questInfo.id);
			// An Available quest restores only its buildings flagged as available ones; a Complete
			// quest restores the others and runs the unlocks tied to its id.
			if (quest.Status == Quest.State.Available)
			{
				RepairBuildings(questInfo, true);
			}
			else if (quest.Status == Quest.State.Complete)
			{
				RepairBuildings(questInfo);
				UnlockTraining(questInfo.id);
				UnlockBusiness(questInfo.id);
				UnlockShop(questInfo.id);
				UnlockAreas(questInfo.id);
			}
		}
		// These run after the loop and read quest statuses themselves, so they see every
		// correction made by RepairQuests.
		UnlockWaypoints();
		RepairCharacters();
		DisableCulling();
	}

	/// <summary>
	/// Buildings are skipped when missing (logged), already customizable, or, with a progress skin,
	/// when InBuilding is true or the skin is already set; otherwise the skin is applied and Build
	/// runs.
	/// </summary>
	void RepairBuildings(QuestsDatabase.QuestInfo questInfo, bool isAvailableBuildings = false)
	{
		for (int i = 0; i < questInfo.buildings.Count; i++)
		{
			QuestsDatabase.QuestBuilding qBuilding = questInfo.buildings[i];

			if (qBuilding.isAvailableBuilding != isAvailableBuildings)
			{
				continue;
			}

			Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(qBuilding.name);
			if (building == null)
			{
				Debug.LogFormat("Building not found {0}, {1}", qBuilding.name, questInfo.id);
				continue;
			}

			if (building.IsCustomizable())
			{
				continue;
			}

			if (!string.IsNullOrEmpty(qBuilding.progressSkin))
			{
				if (building.InBuilding())
				{
					continue;
				}	
				
				if (qBuilding.progressSkin == building.CurrentSkin)
				{
					continue;
				}
				building.CurrentSkin = qBuilding.progressSkin;
				building.Build();
			}
			else
			{
				// An empty progress skin turns the building customizable with its default
				// customize skin.
				building.CurrentSkin = string.Empty;
				building.MakeCustomizeable();
				building.ChangeCustomizeSkin(building.GetDefaultCustomizeSkin().Name, BuildingTransitionType.MakeCustomizable);
			}
		}
	}
	
	/// <summary>
	/// Each extra match-3 level is written to every training upgrade with the same type and key as
	/// currentProgress = level - 1, so level 4 gives 3; levels with no matching training are
	/// ignored.
	/// </summary>
	void RepairTrainingItems()
	{
		List<AdditionalMatch3Data> bdata = MonoSingleton<GameController>.Instance.GetProgress().additionalMatch3Levels;
		
		TrainingSettings trs = MonoSingleton<TrainingController>.Instance.settings;
		for (int i = 0; i < bdata.Count; i++)
		{
			AdditionalMatch3Data data = bdata[i];
			for (int j = 0; j < trs.trainings.Count; j++)
			{
				TrainingItem train = trs.trainings[j];
				if (train.upgrade.upgrade.match3Type == data.type && train.upgrade.upgrade.match3TypeKey == data.key)
				{
					train.upgrade.upgrade.currentProgress = data.level - 1;
				}
			}
		}
	}
	
	void RepairBussinesItems()
	{
		List<AdditionalMatch3Data> bdata = MonoSingleton<GameController>.Instance.GetProgress().additionalMatch3Levels;
		List<Business.BusinessItem> bs = MonoSingleton<GameController>.Instance.BuildManager.items;
		for (int i = 0; i < bs.Count; i++)
		{
			Business.BusinessItem b = bs[i];
			for (int j = 0; j < b.upgrades.Count; j++)
			{
				UpgradableItemWithConditions upgrade = b.upgrades[j];
				// Business upgrades match on key alone and take the first entry with that key;
				// upgrades without one keep their progress.
				AdditionalMatch3Data data = bdata.Find(x => x.key == upgrade.upgrade.match3TypeKey);
				if (data != null)
				{
					upgrade.upgrade.currentProgress = data.level - 1;
				}
			}
		}
	}
	
	void RepairShopItems()
	{

	}

	/// <summary>
	/// For each completed character quest whose character is not cached, the character is created
	/// at the stored position, looked up by name and added to the cache.
	/// </summary>
	void RepairCharacters()
	{
		for (int i = 0; i < characterQuests.Count; i++)
		{
			QuestsDatabase.CharacterQuest characterQuest = characterQuests[i];
			Quest quest = QuestSystem.Instance.GetQuestByName(characterQuest.questKey);

			if (quest.Status != Quest.State.Complete)
			{
				continue;
			}

			bool IsCharacterExists = MonoSingleton<StorageController>.Instance.HasCharacterInCache(characterQuest.characterName);
			if (IsCharacterExists)
			{
				continue;
			}

			MonoSingleton<GameController>.Instance.CreateCharacterInScene(characterQuest.characterName, characterQuest.position, Vector3.zero, true);
			CharacterSystem.BaseCharacter character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterQuest.characterName, true);
			if (character == null)
			{
				continue;
			}
			MonoSingleton<StorageController>.Instance.AddCharactersInCache(character);
		}
	}

	/// <summary>
	/// Grows the three booster arrays to the BoosterType count and never shrinks them; new
	/// BoostersTime and BoostsUsedCounter slots hold 0.
	/// </summary>
	void RepairBoosters()
	{
		int newLenght = Enum.GetValues(typeof(BoosterType)).Length;
		int delta = newLenght - MonoSingleton<StorageController>.Instance.data.progressData.Boosters.Length;
		if (delta > 0)
		{
			Array.Resize(ref MonoSingleton<StorageController>.Instance.data.progressData.Boosters, newLenght);
			Array.Resize(ref MonoSingleton<StorageController>.Instance.data.progressData.BoostersTime, newLenght);
			Array.Resize(ref MonoSingleton<StorageController>.Instance.data.progressData.BoostsUsedCounter, newLenght);

			// Fills only the new Boosters slots with 3: with 7 types and 5 stored, delta is 2 and
			// i runs 6, 5.
			for (int i = newLenght - 1; i > newLenght - delta - 1; i--)
			{
				MonoSingleton<StorageController>.Instance.data.progressData.Boosters[i] = 3;
			}
		}
	}

	/// <summary>
	/// Folds the Materials extra level into Match3Level and Materials currency into Stars.
	/// </summary>
	void MergeProgress()
	{
		ProgressData progressData = MonoSingleton<StorageController>.Instance.Progress;

		int i = progressData.additionalMatch3Levels.FindIndex(x => x.type == Match3Type.Additional && x.key.Equals("Materials"));

		if (i != -1)
		{
			Debug.LogError("MergeProgress Level");
			int materialsLevel = progressData.additionalMatch3Levels[i].level;
			int desiredLevel = progressData.Match3Level;
			// Example with Match3Level 10, Materials level 6 and cap 12: 10 + 5 = 15 exceeds the
			// cap, so the level becomes Max(10, 12) = 12; a level already above the cap keeps its
			// old value.
			progressData.Match3Level += materialsLevel - 1;
			progressData.additionalMatch3Levels.RemoveAt(i);
			if (progressData.Match3Level > questsDatabase.match3LevelCap)
			{
				progressData.Match3Level = Mathf.Max(desiredLevel, questsDatabase.match3LevelCap);
			}
		}

		List<ProgressData.CurrencyData> allCurrency = progressData.GetAllCurrency();

		ProgressData.CurrencyData materials = allCurrency.Find(x => x.type == SoftCurrencyType.Materials);
		ProgressData.CurrencyData starse = allCurrency.Find(x => x.type == SoftCurrencyType.Stars);


		// add materials to Stars

		if (materials != null && starse != null)
		{
			Debug.LogError("MergeProgress Currency");

			// Stars rise through AddCurrency when HasCurrency reports them, otherwise the found
			// entry's value is raised directly; a zero or negative Materials value adds nothing.
			if (materials.value > 0)
			{
				if (progressData.HasCurrency(SoftCurrencyType.Stars))
				{
					progressData.AddCurrency(materials.value, SoftCurrencyType.Stars);
				}
				else
				{
					starse.value += materials.value;
				}
			}

			allCurrency.Remove(materials);
		}
	}
	
	/// <summary>
	/// This and the next two methods only switch a feature on when the quest id equals its unlock
	/// quest; none ever switches one off.
	/// </summary>
	void UnlockTraining(string questId)
	{
		string unlockTrainingQuest = MonoSingleton<TrainingController>.Instance.settings.questIDToUnlockTraining;
		if (questId == unlockTrainingQuest)
		{
			if (!MonoSingleton<TrainingController>.Instance.isAvailable)
			{
				MonoSingleton<TrainingController>.Instance.isAvailable = true;
			}
		}
	}

	void UnlockBusiness(string questId)
	{
		string unlockBusinessQuest = MonoSingleton<GameController>.Instance.BuildManager.Settings.questIDToUnlockBusiness;
		if (questId == unlockBusinessQuest)
		{
			if (!MonoSingleton<GameController>.Instance.BuildManager.available)
			{
				MonoSingleton<GameController>.Instance.BuildManager.available = true;
			}
		}
	}

	void UnlockShop(string questId)
	{
		string unlockShopQuest = MonoSingleton<ShopController>.Instance.shopPacksStorage.questIDToUnlockShop;
		if (questId == unlockShopQuest)
		{
			MonoSingleton<ShopController>.Instance.isAvailable = true;
		}
	}

	void UnlockAreas(string questId)
	{
		for (int i = 0; i < animalQuests.Count; i++)
		{
			QuestsDatabase.AreaQuest aq = animalQuests[i];
			
			if (aq.questKey == questId)
			{
				Dictionary<string, JournalAnimalArea> areas = MonoSingleton<GameController>.Instance.Journal.GetJournalAnimalAreas();
				// The area key must be present in the journal dictionary, since its indexer throws
				// otherwise and RepairSave stops.
				areas[aq.areaKey].Unlocked = true;
			}
		}
	}

	void UnlockWaypoints()
	{
		WaypointsManager wM = MonoSingleton<GameController>.Instance.WaypointsManager;

		for (int i = 0; i < disabledWaypoints.Count; i++)
		{
			QuestsDatabase.DisabledWaypoint wp = disabledWaypoints[i];
			Quest quest = QuestSystem.Instance.GetQuestByName(wp.questKey);

			// Only completed quests apply their waypoint setting, passing the stored disable flag.
			if (quest.Status == Quest.State.Complete)
			{
				wM.DisablePoint(wp.systemName, wp.pointName, wp.disable);
			}
		}
	}

	/// <summary>
	/// Entries apply in database order for completed quests only: a later entry with disable false
	/// removes one earlier added occurrence, so a name disabled then re-enabled is left out. Names
	/// absent from the final list are not re-enabled here.
	/// </summary>
	void DisableCulling()
	{
		List<string> disabled = new List<string>();
		for (int i = 0; i < disabledCulling.Count; i++)
		{
			QuestsDatabase.DisabledCulling qDC = disabledCulling[i];
			Quest quest = QuestSystem.Instance.GetQuestByName(qDC.questKey);
			if (quest.Status == Quest.State.Complete)
			{
				if (qDC.disable)
				{
					disabled.Add(qDC.characterName);
				}
				else
				{
					disabled.Remove(qDC.characterName);
				}
			}
		}

		for(int i = 0; i < disabled.Count; i++)
		{
			CharacterItem.Disable(disabled[i]);
		}
	}
	
	public void ShowSharingFUE()
	{
		if (fueShown)
		{
			return;
		}
		SharingSettings sharing = MonoSingleton<SharingManager>.Instance.settings;
		FUEData fueData = MonoSingleton<StorageController>.Instance.data.fueData;
		GameSettings.SharingInfo sharingSettings = MonoSingleton<GameController>.Instance.GameSettings.sharingSettings;
		
		if (!sharingSettings.enableNativeShare)
		{
			return;
		}
		
		if (string.IsNullOrEmpty(sharing.fueName))
		{
			return;
		}

		// Only a tip not yet completed opens, and it is saved as completed immediately, so it does
		// not return after a restart.
		bool fueCompleted = fueData.IsFueCompleted(sharing.fueName);
		
		if (!fueCompleted)
		{
			UIGameFUEWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
			window.OpenWindowInQueue();
			window.LoadFUE(sharing.fueName);

			fueData.SaveFue(sharing.fueName);
			fueShown = true;
		}
	}

    public void ShowTrainingFUE()
    {
        if (fueShown)
        {
            return;
        }
        TrainingSettings trainingSettings = MonoSingleton<TrainingController>.Instance.settings;
		// Opens only while the training watched flag is false and training is available; that flag
		// is not set here.
		if (!MonoSingleton<TrainingController>.Instance.isTrainingFUEWatched && MonoSingleton<TrainingController>.Instance.isAvailable)
        {
            UIGameFUEWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
            window.OpenWindowInQueue();
            window.LoadFUE(trainingSettings.trainingFUEName);
            fueShown = true;
        }
    }

    public void ShowShopFUE()
    {
        if (fueShown)
        {
            return;
        }
        ShopPacksStorage shopPacksStorage = MonoSingleton<ShopController>.Instance.shopPacksStorage;
        // Opens only while the shop watched flag is false and the shop is available; that flag is
        // not set here.
        if (!MonoSingleton<ShopController>.Instance.isShopFUEWatched && MonoSingleton<ShopController>.Instance.isAvailable)
        {
            UIGameFUEWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
            window.OpenWindowInQueue();
            window.LoadFUE(shopPacksStorage.shopFUEName);
            fueShown = true;
        }
    }
}
