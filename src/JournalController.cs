/*
 * Keeps the runtime journal areas in a dictionary keyed by area Id, which ReadData builds from the
 * journal asset supplied by AssetBundlesLoader. ReadData must succeed before any other member is
 * used, because the dictionary is null until then. Unlock state exists only on these runtime
 * objects: UnlockAnimalArea and ApplyAreaProgress set it, skipping unknown ids, and the query
 * methods read it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JournalController
{
	public Dictionary<string, JournalAnimalArea> GetJournalAnimalAreas()
	{
		return this._animalAreas;
	}

	public IEnumerable<JournalAnimalArea> GetAllJournalAnimalAreas()
	{
		return this._animalAreas.Values;
	}

	public JournalAnimalArea GetAnimalArea(string key)
	{
		// Throws KeyNotFoundException for an unknown key, unlike the unlock methods.
		return this._animalAreas[key];
	}

	public bool UnlockAnyAnimalArea()
	{
		// True when at least one area is unlocked, and false when the journal is empty.
		return this._animalAreas.Count((KeyValuePair<string, JournalAnimalArea> x) => x.Value.Unlocked == true) != 0;
	}

	public bool AnyLockedAnimalArea()
	{
		// Also returns false when there are no areas.
		return this._animalAreas.Any((KeyValuePair<string, JournalAnimalArea> area) => !area.Value.Unlocked);
	}

	public void UnlockAnimalArea(string id)
	{
		JournalAnimalArea journalAnimalArea;
		if (this._animalAreas.TryGetValue(id, out journalAnimalArea))
		{
			journalAnimalArea.Unlocked = true;
		}
	}

	public bool ReadData()
	{
		AnimalAreasObject journalData = MonoSingleton<AssetBundlesLoader>.Instance.GetJournalData();
		if (!journalData)
		{
			Debug.Log("Problem loading JournalData");
			return false;
		}
		// Works on a clone so that unlock flags set later do not change the loaded asset.
		journalData = Object.Instantiate<AnimalAreasObject>(journalData);
		// ToDictionary throws if two areas share an Id.
		this._animalAreas = journalData.JournalAnimalAreas.ToDictionary((JournalAnimalArea x) => x.Id, (JournalAnimalArea x) => x);
		return true;
	}

	public void ApplyAreaProgress(List<string> areaProgress)
	{
		foreach (string key in areaProgress)
		{
			if (this._animalAreas.ContainsKey(key))
			{
				this._animalAreas[key].Unlocked = true;
			}
		}
	}

	private Dictionary<string, JournalAnimalArea> _animalAreas;
}
