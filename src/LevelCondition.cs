/*
 * Decides whether a given match-3 type, key and level meet this stored condition under a chosen
 * comparison. IsReady dispatches on ComparerType to one of five predicates. Each predicate first
 * requires the type and the key to equal the stored ones, then compares the supplied level against
 * the stored match3Level as a threshold.
 */
using Match3Engine;
using System;

[Serializable]
public class LevelCondition
{
    public Match3Type match3Type;
    public string match3TypeKey;
    public int match3Level;
    public string abGroup;

    /// <summary>
    /// Any ComparerType value without a case here returns false.
    /// </summary>
    public bool IsReady(ComparerType comparerType, Match3Type match3Type, string match3TypeKey, int match3Level)
    {
        switch (comparerType)
        {
            case ComparerType.Equal:
                return IsEqual(match3Type, match3TypeKey, match3Level);
            case ComparerType.GreaterEqual:
                return IsGreaterEqual(match3Type, match3TypeKey, match3Level);
            case ComparerType.LessEqual:
                return IsLessEqual(match3Type, match3TypeKey, match3Level);
            case ComparerType.Greater:
                return IsGreater(match3Type, match3TypeKey, match3Level);
            case ComparerType.Less:
                return IsLess(match3Type, match3TypeKey, match3Level);
            default:
                return false;
        }
    }

    public bool IsEqual(Match3Type match3Type, string match3TypeKey, int match3Level)
    {
        // Keys compare by string value, so two null keys count as equal.
        return this.match3Type == match3Type && this.match3TypeKey == match3TypeKey && this.match3Level == match3Level;
    }

    public bool IsGreaterEqual(Match3Type match3Type, string match3TypeKey, int match3Level)
    {
        // Reads as "supplied level at or above the stored one": stored 5 with supplied 7 gives 5
        // <= 7, true; supplied 4 gives false.
        return this.match3Type == match3Type && this.match3TypeKey == match3TypeKey && this.match3Level <= match3Level;
    }

    public bool IsLessEqual(Match3Type match3Type, string match3TypeKey, int match3Level)
    {
        // Mirror of the above: stored 5 passes for a supplied 5 or lower.
        return this.match3Type == match3Type && this.match3TypeKey == match3TypeKey && this.match3Level >= match3Level;
    }

    public bool IsGreater(Match3Type match3Type, string match3TypeKey, int match3Level)
    {
        // Strict form: stored 5 needs a supplied 6 or more, and 5 fails.
        return this.match3Type == match3Type && this.match3TypeKey == match3TypeKey && this.match3Level < match3Level;
    }

    public bool IsLess(Match3Type match3Type, string match3TypeKey, int match3Level)
    {
        // Strict form: stored 5 needs a supplied 4 or less.
        return this.match3Type == match3Type && this.match3TypeKey == match3TypeKey && this.match3Level > match3Level;
    }
}
