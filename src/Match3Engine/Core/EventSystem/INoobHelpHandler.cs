/*
 * Event handler told the booster type and count used by noob help.
 */
using UnityEngine;

namespace Match3Engine.Core.EventSystem
{
  public interface INoobHelpHandler : IEventHandler
  {
    void NoobHelpBoosterUsed(BoosterType type, int count);
  }
}
