namespace Match3Engine.Core.EventSystem
{
  /// <summary>
  /// Rocket destroy event handler
  /// </summary>
  public interface IRocketDestroyHandler : IEventHandler
  {
    /// <summary>
    /// Only the slot is passed; the rocket's direction is not part of the event.
    /// </summary>
    void OnRocket(Slot slot);
  }
}
