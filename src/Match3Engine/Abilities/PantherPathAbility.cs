/*
 * One tile of a panther path. It registers with the field's item cache on Initialize, leaves it on
 * destroy, and redraws its edge art from its neighbours. UpdateBorder flags each side whose
 * neighbouring slot is missing or has no panther path, then asks the BorderedTile to refresh;
 * OnFocused runs it. Every input and match handler returns false.
 */
using Match3Engine.Abilities.Path;
using Core.InputModule.Handlers;
using UnityEngine;
using Match3Engine.Utility.Navigation;
using System.Collections.Generic;

namespace Match3Engine.Abilities
{
    public class PantherPathAbility : PathAbility
    {
        [SerializeField]
        private SpriteRenderer _bodyRenderer;
        [SerializeField]
        private BorderedTile _border;


        public Side Direction { get; private set; }

        public Slot slot;

        public void Initialize(Side directionSide)
        {
            Direction = directionSide;
            FieldAssistant.main.CacheItem(this);
        }

        public override void OnFocused()
        {
            UpdateBorder();
        }

        public override void OnUnfocused() { }

        public override int GetLayer()
        {
            // Reports one order above the body, while SetLayer leaves the renderer unchanged.
            return _bodyRenderer.sortingOrder + 1;
        }

        public override void SetLayer(int layer) { }

        public override bool OnClick(IHandlerVisitor visitor) => false;
        public override bool OnExplode(Core.Ability.Interact.ExplosionInfo info) => false;
        public override bool OnMatch(Core.Ability.Interact.MatchInfo info) => false;
        public override bool OnMatchNear(int nearId) => false;
        public override bool OnMove(IHandlerVisitor visitor, Vector3 position) => false;
        public override bool OnPressDown(IHandlerVisitor visitor) => false;
        public override bool OnPressUp(IHandlerVisitor visitor) => false;
        public override bool OnSwap(IHandlerVisitor visitor, Side swapSide) => false;

        public void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        /// <summary>
        /// ContextMenu also lets the refresh be run from the component's inspector menu.
        /// </summary>
        [ContextMenu("UpdateBorder")]
        public override void UpdateBorder()
        {
            var thisSlot = FieldAssistant.main.GetSlot(X, Y);
            if (thisSlot != null)
            {
                foreach (KeyValuePair<int, int[]> dirMap in Utils.DirMap)
                {
                    var sideDirection = dirMap.Value;
                    // This local slot is the neighbour, not the public slot field.
                    var slot = FieldAssistant.main.GetSlot(thisSlot.x + sideDirection[0], thisSlot.y + sideDirection[1]);
                    // A side is flagged true when no panther path tile lies next to it on that
                    // side.
                    _border.Env[dirMap.Key] = slot == null || slot.GetAbility<PantherPathAbility>() == null;
                }
                _border.UpdateState();
            }
        }
    }
}
