/*
 * Holds animal-area data keyed by string, filled from a quest system's area packs, and offers
 * lookups that return null or a bool on a missing key.
 */
using Assets.Scripts.Quests;
using System.Collections.Generic;
using UnityEngine;

public class AnimalAreaController
{
    public Dictionary<string, AnimalAreaData> animalAreas = new Dictionary<string, AnimalAreaData>();
    public AnimalAreaData activeData;

    public AnimalAreaData GetData(string key)
    {
        if (animalAreas.ContainsKey(key))
        {
            return animalAreas[key];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns false with data set to null when the key is missing or its stored value is null.
    /// </summary>
    public bool TryGetData(string key, out AnimalAreaData data)
    {
        data = null;
        if (animalAreas.ContainsKey(key))
        {
            data = animalAreas[key];
        }
        return data == null ? false : true;
    }

    public void LoadFromQuestSystem(QuestSystem system)
    {
        foreach (var pack in system.AnimalAreaPacks)
        {
            AnimalAreaData data = new AnimalAreaData() 
            {
                key = pack.Key,
                questPack = pack.Value
            };
            // Dictionary.Add throws on a key already present, for example if packs are loaded a
            // second time into the same controller.
            animalAreas.Add(pack.Key, data);
        }
    }
}
