/*
 * Goal tile at the end of a panther path. Collect plays a sound and reports a Panther-type
 * collection with its collect effect at this position, then detaches and destroys itself. Clicks
 * are forwarded to the visitor, and every other handler returns false.
 */
using Core.InputModule.Handlers;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using UnityEngine;

namespace Match3Engine.Abilities
{
    public class PantherTargetAbility : Ability
    {
        [SerializeField]
        private SpriteRenderer _bodyRenderer;

        public void Collect()
        {
            AudioAssistant.Shot("Road_Goal");
            var logic = SessionAssistant.logic;
            logic.Collect(new CollectItemData
            {
                id = (int)Constants.ChipType.Panther,
                item = transform,
                bornPos = transform.position,
                prefabName = "PantherCollectEffect",
            });
            
            // Removal comes after Collect, which receives this transform as the collected item and
            // its position as the start point.
            GetRoot().RemoveAbility(this);
            Destroy(gameObject);
        }

        public override void OnFocused() { }

        public override void OnUnfocused() { }

        /// <summary>
        /// SetLayer is empty, so this reports whatever order the body renderer already has.
        /// </summary>
        public override int GetLayer() => _bodyRenderer.sortingOrder;

        public override void SetLayer(int layer) { }

        public override bool OnExplode(ExplosionInfo info) => false;

        public override bool OnMatch(MatchInfo info) => false;

        public override bool OnMatchNear(int nearId) => false;

        public override bool OnMove(IHandlerVisitor visitor, Vector3 position) => false;

        public override bool OnPressDown(IHandlerVisitor visitor) => false;

        public override bool OnPressUp(IHandlerVisitor visitor) => false;

        public override bool OnClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        public override bool OnSwap(IHandlerVisitor visitor, Side swapSide) => false;
    }
}
