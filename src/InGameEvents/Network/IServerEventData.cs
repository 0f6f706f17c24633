/*
 * Read-only shape of an event received from the server: id, priority, start and end values.
 */
namespace InGameEvents.Network
{
  public interface IServerEventData
  {
    string Id { get; }
    int Priority { get; }
    int StartDate { get; }
    int EndDate { get; }
  }
}
