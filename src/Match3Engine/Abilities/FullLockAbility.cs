/*
 * Ability that absorbs every input, match and explosion event by returning true without acting,
 * and keeps its sorting layer in a local field.
 */
using UnityEngine;
// ReSharper disable InconsistentNaming

namespace Match3Engine.Abilities
{
    using Core.Ability;
    using static Core.Ability.Interact;
    using global::Core.InputModule.Handlers;

    /// <summary>
    /// Block all action on this cell.
    /// </summary>
    public class FullLockAbility : Ability
    {
        /// <summary>
        /// Starts at 20 and changes only through SetLayer.
        /// </summary>
        private int _layer = 20;

        public override void OnFocused()
        {
        }

        public override void OnUnfocused()
        {
        }

        public override int GetLayer()
        {
            return _layer;
        }

        public override void SetLayer(int layer)
        {
            _layer = layer;
        }

        public override bool OnClick(IHandlerVisitor visitor)
        {
            return true;
        }

        public override bool OnExplode(ExplosionInfo info)
        {
            return true;
        }

        public override bool OnMatch(MatchInfo info)
        {
            return true;
        }

        public override bool OnMatchNear(int nearId)
        {
            return true;
        }

        public override bool OnMove(IHandlerVisitor visitor, Vector3 position)
        {
            return true;
        }

        public override bool OnPressDown(IHandlerVisitor visitor)
        {
            return true;
        }

        public override bool OnPressUp(IHandlerVisitor visitor)
        {
            return true;
        }

        /// <summary>
        /// Unlike BlockAbility, a swap is not forwarded to the visitor.
        /// </summary>
        public override bool OnSwap(IHandlerVisitor visitor, Side swapSide)
        {
            return true;
        }
    }
}
