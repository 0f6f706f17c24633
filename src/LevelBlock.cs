/*
 * Serializable save record for one match-3 type and key in the infinity event: stage, current
 * level, level window, and the random levels rolled so far.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelBlock
{
	public Match3Engine.Match3Type blockType;
	public string blockKey;
	public int stage;

	public int currentLevel;

	public int minLevel;
	public int maxLevel;

	public List<int> randomGeneratedLevels = new List<int>();

	public int GetLastLevel()
	{
		return randomGeneratedLevels.Count > 0 ? randomGeneratedLevels[randomGeneratedLevels.Count - 1] : 0;
	}
	public int GetGeneratedLevelsCount()
	{
		return randomGeneratedLevels.Count;
	}
}
