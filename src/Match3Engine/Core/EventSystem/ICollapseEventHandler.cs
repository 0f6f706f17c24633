/*
 * Event handler given the target slot of a nearby collapse.
 */
using Match3Engine.Core.EventSystem;
using Match3Engine;

namespace Match3Engine.Core.EventSystem
{
  public interface ICollapseEventHandler : IEventHandler
  {
    void OnCollapseNear(Slot targetSlot);
  }
}
