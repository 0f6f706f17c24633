/*
 * Stores per-level booster grants as a Unity asset, grouped into named lists of
 * LevelBoosterSettings entries keyed by level number. Each lookup finds the list by key and then
 * the entry by level. A key with no list makes Find return null, and the chained access then
 * throws. Each entry pairs two arrays, boosterStage and failsCount, which the editing methods
 * resize together by copying into new arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/LevelBoostersSettingsPack")]
public class LevelBoostersSettingsPack : ScriptableObject
{
	public List<LevelBoosterSettingsList> levelBoosterSettingsList;
	[HideInInspector,SerializeField] string xmlChanginTime;
	public LevelBoostersSettingsPack()
	{
		levelBoosterSettingsList = new List<LevelBoosterSettingsList> ();
	}
	public LevelBoosterSettings GetElement(string key,int level)
	{
		var element = levelBoosterSettingsList.Find (x => x.key == key).value.Find (x => x.level == level);
		// Entries flagged byDefault are swapped for the first entry of the first list, so that
		// entry serves as the shared default.
		if (element.byDefault) return levelBoosterSettingsList [0].value [0];
		return element;
	}
	public LevelBoosterSettings SelectElement(string key,int level)
	{
		// Same lookup as GetElement but without the default substitution; returns the entry as
		// stored, or null when no entry has that level.
		return levelBoosterSettingsList.Find (x => x.key == key).value.Find (x => x.level == level);
	}
	public int GetLevelsCount(string key)
	{
		return levelBoosterSettingsList.Find (x => x.key == key).value.Count;
	}
		
	public List<LevelBoosterSettings> GetLevels(string key)
	{
		return levelBoosterSettingsList.Find (x => x.key == key).value;
	}

	[Serializable]
	public class LevelBoosterSettings
	{
		[NonSerialized]
		static BoosterType[] randomBoosterTypes =
		{
			BoosterType.TwoBombs,
			BoosterType.Lightning,
			BoosterType.DynamiteAndLightning
		};
		public bool byDefault;
		public string key;
		public int level;
		public BoosterType boosterType;
		public bool randomBooster;
		public int boosterCount;
		public int[] boosterStage;
		public int[] failsCount;

		public LevelBoosterSettings(string key,int level,int boosterCount,bool randomBooster, BoosterType boosterType = BoosterType.TwoBombs)
		{
			this.key = key;
			this.level = level;
			this.boosterCount = boosterCount;
			this.randomBooster = randomBooster;
			this.boosterType = boosterType;
			boosterStage = new int[1];
			failsCount = new int[1];
			// A new entry starts with one stage whose fails count is 4.
			failsCount [0] = 4;
		}
		public int Length
		{
			get{ return boosterStage.Length; }
		}
		public BoosterType GetBoosterType ()
		{
			if(randomBooster)
			{
				// The integer overload of Range excludes its upper bound, so index is 0, 1 or 2.
				int index = UnityEngine.Random.Range (0, randomBoosterTypes.Length);
				return randomBoosterTypes [index];
			}
			return boosterType;
		}
		public void IncreaseCapacity()
		{
			// Grows both arrays by one, keeping existing values and leaving a zero slot at the
			// end.
			int[] newBoosterStage = new int[Length + 1];
			int[] newFailsCount = new int[Length + 1];
			boosterStage.CopyTo (newBoosterStage, 0);
			failsCount.CopyTo (newFailsCount, 0);
			boosterStage = newBoosterStage;
			failsCount = newFailsCount;
		}
		public void RemoveAt(int index)
		{
			// Out-of-range indices are ignored, which also makes RemoveLast do nothing on empty
			// arrays.
			if(index < 0 || index >= Length)
			{
				return;
			}
			int[] newBoosterStage = new int[Length - 1];
			int[] newFailsCount = new int[Length - 1];
			// Copies the values around the removed slot; for example, [a, b, c] with index 1
			// becomes [a, c]. Length still reads the old array here because the fields are
			// replaced only afterwards.
			for (int i = 0; i < index; i++)
			{
				newBoosterStage [i] = boosterStage [i];
				newFailsCount [i] = failsCount [i];
			}
			for (int i = index; i < Length - 1; i++)
			{
				newBoosterStage [i] = boosterStage [i + 1];
				newFailsCount [i] = failsCount [i + 1];
			}
			boosterStage = newBoosterStage;
			failsCount = newFailsCount;
		}
		public void RemoveLast()
		{
			RemoveAt (Length - 1);
		}
	}
	[Serializable]
	public class LevelBoosterSettingsList
	{
		public string key;
		public List<LevelBoosterSettings> value;
		public LevelBoosterSettingsList(string key,List<LevelBoosterSettings> value)
		{
			this.key = key;
			this.value = value;
		}
	}
}
