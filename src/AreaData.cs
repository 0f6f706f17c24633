/*
 * Saves and restores which journal animal areas are unlocked. Update rebuilds the list from the
 * area controller, keeping only areas the journal knows and marks unlocked. Apply writes each
 * saved flag back onto the matching journal entry.
 */
using System.Collections.Generic;

[System.Serializable]
public class AreaData : BaseData
{
	[System.Serializable]
	public struct SAreaData
	{
		public bool unlocked;
		public string key;
	}

	public List<SAreaData> areas = new List<SAreaData>();

	public AreaData()
	{
	}

	public override void Update()
	{
		// Cleared first so each Update yields a fresh snapshot instead of appending to the last
		// one.
		areas.Clear();
		var journalAnimalAreas = MonoSingleton<GameController>.Instance.Journal.GetJournalAnimalAreas();
		foreach (var animal in MonoSingleton<GameController>.Instance.AnimalAreaController.animalAreas)
		{
			var data = animal.Value;
			if (!journalAnimalAreas.ContainsKey(animal.Key))
				continue;
			var journalData = journalAnimalAreas[data.key];
			// Locked areas are skipped, so every stored entry carries unlocked set to true.
			if (!journalData.Unlocked)
				continue;
			SAreaData sAreaData;
			sAreaData.unlocked = journalData.Unlocked;
			sAreaData.key = data.key;
			areas.Add(sAreaData);
		}
	}

	public override void Apply()
	{
		base.Apply();
		var journalAnimalAreas = MonoSingleton<GameController>.Instance.Journal.GetJournalAnimalAreas();
		foreach (var sAreaData in areas)
		{
			var journalData = journalAnimalAreas[sAreaData.key];
			var data = MonoSingleton<GameController>.Instance.AnimalAreaController.animalAreas[sAreaData.key];
			journalData.Unlocked = sAreaData.unlocked;
		}
	}
}
