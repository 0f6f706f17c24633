namespace Match3Engine.Core.EventSystem
{
  /// <summary>
  /// Handle events of Bottle Component.
  /// </summary>
  public interface IBottleHandler : IEventHandler
  {
    /// <summary>
    /// Occured when bottle is full.
    /// </summary>
    /// <param name="bottle">Full bottle.</param>
    void OnFill(EnergyBottle bottle);

    /// <summary>
    /// Occured when bottle pressed.
    /// </summary>
    /// <param name="bottle">Pressed bottle.</param>
    void OnChange(EnergyBottle bottle);

    /// <summary>
    /// Start and finish of filling are reported apart from OnFill, so a handler may receive all
    /// three.
    /// </summary>
    void OnStartFilling(EnergyBottle bottle);

    void OnFinishFilling(EnergyBottle bottle);
  }
}
