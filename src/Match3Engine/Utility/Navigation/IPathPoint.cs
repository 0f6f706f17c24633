namespace Match3Engine.Utility.Navigation
{
    /// <summary>
    /// A cell of the board that a path can pass through, by its board coordinates.
    /// </summary>
    public interface IPathPoint
    {
        int X { get; }

        int Y { get; }
    }
}
