/*
 * Save data for the chest event: one ChestMatch3Data entry per chest, which ChestPart's Save and
 * Load find by type and key.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SChestEvent : EventData.SEvent
{
    public List<ChestMatch3Data> match3Levels = new List<ChestMatch3Data>();
}

[Serializable]
public class ChestMatch3Data
{
    public Match3Engine.Match3Type type;
    public string key;
    public int[] rewardIndexex;
    public int step;
    public bool cutsceneViewed;
    public bool lockChest;
}
