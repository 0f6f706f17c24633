/*
 * Honey event handler: destruction of a honey ability with its explosion kind, and destruction
 * next to honey identified by an id.
 */
using UnityEngine;
using Match3Engine.Abilities;
using static Match3Engine.Core.Ability.Interact;

namespace Match3Engine.Core.EventSystem
{
  public interface IHoneyEventHandler : IEventHandler
  {
    void OnHoneyDestroy(HoneyAbility target, Explosion type);
    void OnDestroyNearHoney(int id);
  }
}
