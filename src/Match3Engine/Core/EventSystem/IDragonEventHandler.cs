/*
 * Event handler given the slot a dragon targets.
 */
using Match3Engine.Core.EventSystem;
using Match3Engine;

namespace Match3Engine.Core.EventSystem
{
  public interface IDragonEventHandler : IEventHandler
  {
    void OnDragonTarget(Slot targetSlot);
  }
}
