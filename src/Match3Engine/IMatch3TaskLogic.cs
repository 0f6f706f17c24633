using System;

namespace Match3Engine
{
    /// <summary>
    /// A rule set that joins a match-3 level (an event's task part, a level task logic). They are
    /// run in the order of Prior, lowest first.
    /// </summary>
    public interface IMatch3TaskLogic : IComparable<IMatch3TaskLogic>
    {
        int Prior { get; set; }
    }
}
