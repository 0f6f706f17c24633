/*
 * Soap bubble over a chip that bursts on a single hit and takes the chip with it. It registers
 * with the field's item cache on Initialize and leaves it on destroy, and SetLayer moves its art
 * under the chip's art root. Explosions and matches on the chip burst it through AttackSoapBubble,
 * with isOnce explosions limited to once per move. AttackSoapBubble destroys the chip, reports a
 * Bubble collection and plays the burst effect; neighbouring matches leave the bubble intact.
 */
using Core.InputModule.Handlers;
using Match3Engine.Core;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine.Abilities
{
    public class SoapBubbleAbility : Ability
    {
        [SerializeField]
        private Vector3 contentScale = Vector3.one * 0.87f;
        [SerializeField]
        private SpriteRenderer _skinRendererTop;
        [SerializeField]
        private ArtRootComponent _component;

        private Vector3 _cacheContentScale;
        private GameObject _tempChipArt;
        private int        _eventCountBorn;
        [SerializeField]
        private GameObject _art;

        public void Initialize()
        {
            FieldAssistant.main.CacheItem(this);
        }

        public override void OnFocused()
        {
            _eventCountBorn = SessionAssistant.EventCount;
        }

        public override void OnUnfocused() { }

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
            var Chip = FieldAssistant.main.GetSlot(X,Y).GetChip().artRoot;
            // Passing false keeps the art's local position, rotation and scale, so it sits
            // relative to the chip's art root.
            _art.transform.SetParent(Chip.transform, false);
        }

        public override bool OnClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        public override bool OnPressDown(IHandlerVisitor visitor) => false;

        public override bool OnMove(IHandlerVisitor visitor, Vector3 position) => false;

        public override bool OnSwap(IHandlerVisitor visitor, Side swapSide) => false;

        public override bool OnPressUp(IHandlerVisitor visitor) => false;

        public override bool OnExplode(ExplosionInfo info)
        {
            if (lastMovesCount < SessionAssistant.MovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount + 1;
            }
            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    // Explosion bursts always notify, whereas a match passes its own notify flag
                    // through.
                    AttackSoapBubble(true);
                }
                return true;
            }
            AttackSoapBubble(true);
            return true;
        }

        public override bool OnMatch(MatchInfo info)
        {
            AttackSoapBubble(info.notify);
            return true;
        }

        public override bool OnMatchNear(int nearId) => true;

        private void AttackSoapBubble(bool notify)
        {
            // Hits outside active play do nothing, so the bubble and chip stay.
            if (SessionAssistant.IsPlaying == false)
                return;

            _eventCountBorn = SessionAssistant.EventCount;

            var slot = FieldAssistant.main.GetSlot(X, Y);
            var chip = slot.GetChip();
            // If a content wrapper exists, its scale is restored and its children return to the
            // chip. The loop reads index 0 each time, because every move shifts the rest down.
            if (_tempChipArt != null)
            {
                _tempChipArt.transform.localScale = _cacheContentScale;
                for (var i = 0; i < _tempChipArt.transform.childCount; i++)
                {
                    var child          = _tempChipArt.transform.GetChild(i);
                    child.SetParent(chip.transform);
                    child.localPosition = Vector3.zero;
                    i--;
                }

                Destroy(_tempChipArt);
            }

            // The ability is detached before the chip is destroyed with the given notify flag.
            GetRoot().RemoveAbility(this);
            chip.DestroyChip(notify);
            Destroy(gameObject);
            // Unity defers Destroy to the end of the frame, so transform is still readable for the
            // collection and the burst effect below.
            var logic = SessionAssistant.logic;
            if (logic.Collect(new CollectItemData
            {
                id = (int)Constants.ChipType.Bubble,
                item = transform,
                bornPos = transform.position,
                simple = true
            }))
            {
                // The sound plays only when Collect returns true, while the burst particles play
                // regardless.
                AudioAssistant.Shot("IceCrush");
            }

            SessionAssistant.main.Pool.Pop(
                "Bubble_burst", new AutoPushParticleEffect.Memento()
                {
                    position = transform.position,
                    rotation = Quaternion.identity
                });
        }
    }
}
