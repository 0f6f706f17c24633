/*
 * Event handler told the slot where a block was destroyed.
 */
using Match3Engine.Core.EventSystem;
using Match3Engine;

namespace Match3Engine.Core.EventSystem
{
  public interface IBlockDestroyEventHandler : IEventHandler
  {
    void OnBlockDestroy(Slot targetSlot);
  }
}
