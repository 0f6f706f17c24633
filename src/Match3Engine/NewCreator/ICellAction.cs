namespace Match3Engine.NewCreator
{
  /// <summary>
  /// Interface of cell action.
  /// Action that executes with cell under some circumstances.
  /// </summary>
  public interface ICellAction
  {
    /// <summary>
    /// Takes level data and cell coordinates; the action targets that single cell.
    /// </summary>
    void SetTarget( Match3Level.LevelData levelData, int x, int y );
  }
}
