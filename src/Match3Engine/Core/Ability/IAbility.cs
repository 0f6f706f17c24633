/*
 * Behaviour contract at an X, Y position: lock flags that each gate one operation such as swap,
 * gravity or shuffle, bool-returning callbacks for matches, explosions, nearby matches and input
 * passed through a visitor, focus notifications, and get and set pairs for its root and layer.
 */
using Core.InputModule.Handlers;
using static Match3Engine.Core.Ability.Interact;

using UnityEngine;

namespace Match3Engine.Core.Ability
{
  
  public interface IAbility
  {
    int X { get; }

    int Y { get; }

    bool LockSwap { get; set; }

    bool LockDestroy { get; set; }

    bool LockGravity { get; set; }

    bool LockMatch { get; set; }

    bool LockReplace { get; set; }

    bool LockMatchNear { get; set; }

    bool LockShuffle { get; set; }

    bool OnMatch(MatchInfo info);
    bool OnExplode(ExplosionInfo info);
    bool OnMatchNear(int nearId);
    bool OnPressDown(IHandlerVisitor visitor);
    bool OnPressUp(IHandlerVisitor visitor);
    bool OnClick(IHandlerVisitor visitor);
    bool OnSwap(IHandlerVisitor visitor, Side swapSide);
    bool OnMove(IHandlerVisitor visitor, Vector3 position);

    void OnFocused();

    void OnUnfocused();

    AbilityRoot GetRoot();

    void SetRoot(AbilityRoot root);

    int GetLayer();

    void SetLayer(int layer);
  }
}
