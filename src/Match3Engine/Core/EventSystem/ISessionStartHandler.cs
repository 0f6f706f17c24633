/*
 * Event handler called when a session starts.
 */
namespace Match3Engine.Core.EventSystem
{
  public interface ISessionStartHandler : IEventHandler
  {
    void StartSession();
  }
}
