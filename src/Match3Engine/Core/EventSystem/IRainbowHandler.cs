/*
 * Rainbow event handler for activation on a slot, with or without a mix flag, and for the list of
 * slots an activation reached.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3Engine.Core.EventSystem
{
  public interface IRainbowHandler : IEventHandler
  {
    void OnRainbow(bool isMix, Slot slot);

    void OnRainbow(Slot slot);

    void OnRainbowActivation(Slot slot, List<Slot> activatedSlots);
  }
}
