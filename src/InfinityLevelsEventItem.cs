/*
 * Infinity level event item whose save data keeps a list of level blocks, one per match-3 type and
 * key. Parts call it to find or create a block, to roll a new random level without repeats inside
 * a tail, to seed and sync the block's current level with stored progress, and to shift the
 * block's level window up by one stage. Save and Load pass the block list between this item's data
 * and the given save record.
 */
using UnityEngine;
using InGameEvents;
using Match3Engine;
using Assets.Scripts.Core;

[CreateAssetMenu(menuName = "SpecialEvent/InfinityLevelsEventItem")]
public class InfinityLevelsEventItem : InGameEvents.SpecialEventItem
{
	public override EventData.SEvent GetSaveData()
	{
		// The "as" cast yields null if the stored data is not infinity event data.
		return base.GetSaveData() as EventData.SInfinityEvent;
	}

	protected override EventData.SEvent CreateNewSaveData()
	{
		// Ensures new save data is always the infinity type, so the casts below hold.
		return new EventData.SInfinityEvent();
	}

	public override void Save(EventData.SEvent sEventData)
	{
		base.Save(sEventData);

		EventData.SInfinityEvent loadedData = (EventData.SInfinityEvent)sEventData;
		EventData.SInfinityEvent presentData = (EventData.SInfinityEvent)GetSaveData();
		// The outgoing record gets this item's block list itself, not a copy.
		loadedData.levelBlocks = presentData.levelBlocks;
	}

	public override void Load(EventData.SEvent sEventData)
	{
		base.Load(sEventData);
		EventData.SInfinityEvent loadedData = (EventData.SInfinityEvent)sEventData;
		EventData.SInfinityEvent presentData = (EventData.SInfinityEvent)GetSaveData();
		presentData.levelBlocks = loadedData.levelBlocks;
	}

	/// <summary>
	/// Finds the block for this type and key, or creates and stores an empty one, so the result is
	/// never null.
	/// </summary>
	public LevelBlock GetBlock(Match3Engine.Match3Type type, string key)
	{
		EventData.SInfinityEvent sdata = (EventData.SInfinityEvent)GetSaveData();
		var levelBlock = sdata.levelBlocks.Find(x => x.blockType == type && x.blockKey == key);

		if (levelBlock == null)
		{
			levelBlock = new LevelBlock { blockType = type, blockKey = key };
			sdata.levelBlocks.Add(levelBlock);
		}
		return levelBlock;
	}

	/// <summary>
	/// Adds exactly one new random level to the block and returns it. If either bound is 0, nothing
	/// is rolled and the last stored level is returned, or 0 if there is none.
	/// </summary>
	public int GenerateNewLevel(Match3Type type, string key, int minRandomLevel, int maxRandomLevel, int tailSize = 5)
	{
		var levelBlock = GetBlock(type, key);
		if (levelBlock != null)
		{
			int generatedLevels = levelBlock.GetGeneratedLevelsCount();

			if (minRandomLevel != 0 && maxRandomLevel != 0)
			{
				while (levelBlock.GetGeneratedLevelsCount() == generatedLevels)
				{
					// Random.Range with ints excludes the maximum, so min 1 and max 4 give only 1,
					// 2 or 3.
					int newLevel = UnityEngine.Random.Range(minRandomLevel, maxRandomLevel);

					if (!levelBlock.randomGeneratedLevels.Contains(newLevel))
					{
						levelBlock.randomGeneratedLevels.Add(newLevel);
					}
					else
					{
						// A repeat clears the history once every value in the range has been used
						// or the tail is full. With 1..4 and three stored levels, the next repeat
						// clears the list, and resetting the count keeps the loop going until a
						// fresh level is added.
						if (levelBlock.GetGeneratedLevelsCount() >= maxRandomLevel - minRandomLevel ||
								levelBlock.GetGeneratedLevelsCount() >= tailSize)
						{
							levelBlock.randomGeneratedLevels.Clear();
							generatedLevels = 0;
						}
					}
				}
			}
			return levelBlock.GetLastLevel();
		}
		return 0;
	}

	/// <summary>
	/// Seeds an unset window from the initial bounds, then syncs the block's current level with the
	/// stored match-3 progress for this key.
	/// </summary>
	public void UpdateStage(Match3Type type, string key, int initialMinLevel, int initialMaxLevel)
	{
		var levelBlock = GetBlock(type, key);

		if (levelBlock != null)
		{
			levelBlock.minLevel = levelBlock.minLevel != 0 ? levelBlock.minLevel : initialMinLevel;
			levelBlock.maxLevel = levelBlock.maxLevel != 0 ? levelBlock.maxLevel : initialMaxLevel;

			var additionalLevelData = StorageController.Instance.Progress.additionalMatch3Levels.Find(x => x.key == key);

			if (additionalLevelData != null)
			{
				// A block ahead of the stored record raises the record to its level, clamped to
				// the window. With current 12, record 10 and a window of 5..11, the record becomes
				// 11, and then the block takes 11 as well.
				if (levelBlock.currentLevel > additionalLevelData.level)
				{
					additionalLevelData.level = Mathf.Clamp(levelBlock.currentLevel, levelBlock.minLevel, levelBlock.maxLevel);
				}
				if (levelBlock.currentLevel != additionalLevelData.level)
				{
					levelBlock.currentLevel = additionalLevelData.level;
				}
			}
			else
			{
				// Without a progress record, the current level is just kept inside the window.
				levelBlock.currentLevel = Mathf.Clamp(levelBlock.currentLevel, levelBlock.minLevel, levelBlock.maxLevel);
			}
		}
	}

	/// <summary>
	/// Once the current level reaches the max, the window moves up by the initial width and the
	/// stage grows. With initial 1..10 and a block at 1..10 on level 10, the block becomes 10..19,
	/// stage 1.
	/// </summary>
	public void IncreaseStage(Match3Type type, string key, int initialMinLevel, int initialMaxLevel)
	{
		var levelBlock = GetBlock(type, key);

		if (levelBlock != null)
		{
			if (levelBlock.currentLevel >= levelBlock.maxLevel)
			{
				levelBlock.minLevel = levelBlock.maxLevel;
				levelBlock.maxLevel += initialMaxLevel - initialMinLevel;
				levelBlock.stage++;
			}
		}
	}
}
