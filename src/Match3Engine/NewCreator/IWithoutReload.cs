namespace Match3Engine.NewCreator
{
    /// <summary>
    /// Marks a creator action after which neither the field is rebuilt from the level data nor the
    /// undo buttons refreshed.
    /// </summary>
    public interface IWithoutReload
    {
    }
}
