/*
 * Field item ability that ignores player input but, when matched or exploded during play, destroys
 * the chip in its own slot. It registers with the FieldAssistant cache in Initialize and
 * unregisters in OnDestroy, so Initialize must run for the cache to contain it.
 */
using UnityEngine;
// ReSharper disable InconsistentNaming

namespace Match3Engine.Abilities
{
    using Core.Ability;
    using static Core.Ability.Interact;
    using Core;
    using global::Core.InputModule.Handlers;

    public class AdditionalItemAbility : Ability
    {
        [SerializeField] private ArtRootComponent _component;

        [SerializeField] private GameObject _art;

        private bool collected = false;

        public bool Collected
        {
            get { return collected; }
            set { collected = value; }
        }


        public void Initialize()
        {
            FieldAssistant.main.CacheItem(this);
        }

        public override void OnFocused()
        {
        }

        public override void OnUnfocused()
        {
        }

        /// <summary>
        /// The layer is read from the art root component; SetLayer below does nothing, so the layer
        /// cannot be changed through this ability.
        /// </summary>
        public override int GetLayer()
        {
            return _component.GetOrderLayer();
        }

        public void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void SetLayer(int layer)
        {
        }

        /// <summary>
        /// Returns false for every input event, unlike the block and lock abilities, which return
        /// true.
        /// </summary>
        public override bool OnClick(IHandlerVisitor visitor)
        {
            return false;
        }

        public override bool OnPressDown(IHandlerVisitor visitor)
        {
            return false;
        }

        public override bool OnMove(IHandlerVisitor visitor, Vector3 position)
        {
            return false;
        }

        public override bool OnSwap(IHandlerVisitor visitor, Side swapSide)
        {
            return false;
        }

        public override bool OnPressUp(IHandlerVisitor visitor)
        {
            return false;
        }

        /// <summary>
        /// Explosions always destroy the chip with notification, while matches pass on the match's
        /// own notify flag.
        /// </summary>
        public override bool OnExplode(ExplosionInfo info)
        {
            Attack(true);
            return true;
        }

        public override bool OnMatch(MatchInfo info)
        {
            Attack(info.notify);
            return true;
        }

        /// <summary>
        /// Returns true for nearby matches but does nothing else.
        /// </summary>
        public override bool OnMatchNear(int nearId)
        {
            return true;
        }

        #region Private Functions
        
        /// <summary>
        /// Does nothing outside play. X and Y are this ability's slot coordinates, so the chip
        /// removed is the one sharing its cell.
        /// </summary>
        private void Attack(bool notify)
        {
            if (SessionAssistant.IsPlaying)
            {
                var chip = FieldAssistant.main.GetSlot(X, Y).GetChip();
                chip.DestroyChip(notify);
            }
        }

        #endregion
    }
}
