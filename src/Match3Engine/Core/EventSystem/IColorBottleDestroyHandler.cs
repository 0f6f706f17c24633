/*
 * Event handler given the slot where a color bottle was destroyed.
 */
using Match3Engine.Core.EventSystem;
using Match3Engine;

namespace Match3Engine.Core.EventSystem
{
  public interface IColorBottleDestroyHandler : IEventHandler
  {
    void OnBottleDestroy(Slot targetSlot);
  }
}
