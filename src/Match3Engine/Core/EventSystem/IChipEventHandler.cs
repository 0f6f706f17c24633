/*
 * Event handler told when a chip is created and when it is destroyed.
 */
using UnityEngine;

namespace Match3Engine.Core.EventSystem
{
  public interface IChipEventHandler : IEventHandler
  {
    void OnCreated(Chip chip);
    void OnDestroyed(Chip chip);
  }
}
