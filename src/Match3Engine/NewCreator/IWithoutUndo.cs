namespace Match3Engine.NewCreator
{
    /// <summary>
    /// Marks a creator action that changes no level data: the creator takes no undo snapshot after
    /// it.
    /// </summary>
    public interface IWithoutUndo
    {
    }
}
