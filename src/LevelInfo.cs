using System;

///<summary>
/// Level info.
///</summary>
[Serializable]
public class LevelInfo
{
    /// <summary>
    /// Together with match3TypeKey, this names one level branch. LevelSumCondition requires both to
    /// match.
    /// </summary>
    public Match3Engine.Match3Type match3Type;
    public string match3TypeKey;
}
