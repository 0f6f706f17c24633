/*
 * Event handler told the target slot of an animal's move.
 */
using Match3Engine.Core.EventSystem;
using Match3Engine;

namespace Match3Engine.Core.EventSystem
{
  public interface IAnimalProgressHandler : IEventHandler
  {
    void OnAnimalDoMove(Slot targetSlot);
  }
}
