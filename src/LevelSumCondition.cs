/*
 * Serializable condition that sums the player's progress across a list of level branches and
 * compares a configured level against that sum.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Level sum condition.
/// </summary>
[Serializable]
public class LevelSumCondition
{
    public ComparerType comparerType;
    public int level;
    public List<LevelInfo> levelBranches = new List<LevelInfo>();

    public bool IsReady(Match3Engine.Match3Type match3Type, string match3TypeKey)
    {
        // The current branch must be one of the listed branches; otherwise the condition fails
        // whatever the sum is.
        var findIndex = levelBranches.FindIndex(x => x.match3Type == match3Type && x.match3TypeKey == match3TypeKey);
        if (findIndex == -1)
        {
            return false;
        }

        var d = 0;
        for (var i = 0; i < levelBranches.Count; i++)
        {
            var info = levelBranches[i];
            var l = GameController.Instance.GetMatch3Level(info.match3TypeKey, info.match3Type);
            // A branch at level 1 or below adds 0. For example, branches at levels 1, 5 and 3 give
            // d = 0 + 5 + 3 = 8.
            d += l <= 1 ? 0 : l;
        }

        // The configured level is on the left. With d = 8, Greater holds only if level is 9 or
        // more, and LessEqual holds only if level is 8 or less.
        switch (comparerType)
        {
            case ComparerType.Equal:
                return level == d;
            case ComparerType.Greater:
                return level > d;
            case ComparerType.GreaterEqual:
                return level >= d;
            case ComparerType.Less:
                return level < d;
            case ComparerType.LessEqual:
                return level <= d;
        }

        // An unlisted comparer value returns false.
        return false;
    }
}
