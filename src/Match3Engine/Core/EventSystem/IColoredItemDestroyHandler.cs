/*
 * Event handler given the slot where a colored item was destroyed.
 */
using Match3Engine.Core.EventSystem;
using Match3Engine;

namespace Match3Engine.Core.EventSystem
{
  public interface IColoredItemDestroyHandler : IEventHandler
  {
    void OnDestroy(Slot targetSlot);
  }
}
