/*
 * Jelly event handler given the slot of a destroyed chip.
 */
using UnityEngine;

namespace Match3Engine.Core.EventSystem
{
  public interface IJellyEventHandler : IEventHandler
  {
    void OnChipDestroy(Slot targetSlot);
  }
}
