namespace Match3Engine.Core.EventSystem
{
  /// <summary>
  /// Event occur when level collects notification.
  /// </summary>
  public interface ICollectHandler : IEventHandler
  {
    /// <summary>
    /// Collects notification.
    /// </summary>
    /// <param name="id">Type of collected chip.</param>
    /// <param name="collected">Count of collected chip.</param>
    /// <param name="need">Count of needed chip.</param>
    /// <param name="complete">Classification of collect status: in progress or complete.</param>
    void Collect(int id, int collected, int need, bool complete);
  }
}
