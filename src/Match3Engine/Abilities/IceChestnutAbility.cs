/*
 * Chestnut that, when it is exploded or a match happens beside it, freezes its four orthogonal
 * neighbours and then removes itself. Each eligible neighbour chip receives an IceAbility of power
 * 2. Freeze rejects repeat triggers and starts FreezeRoutine, which plays particles, waits,
 * applies the ice and cleans up. While focused, the chestnut marks its chip as a bonus, and for
 * most of the routine it holds the session's animate and matching counters raised by one.
 */
using System.Collections;
using Core.InputModule.Handlers;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine.Abilities
{
    public class IceChestnutAbility : Ability
    {
        [SerializeField]
        private SpriteRenderer _renderer;
        [SerializeField]
        private ParticleSystem _processParticles;

        private bool _freezeState;

        /// <summary>
        /// Each row is an x, y offset to one orthogonal neighbour, and GetLength(0) gives the four
        /// rows the routine visits.
        /// </summary>
        private int[,] _freezeMap = new int[,]
        {
            {0, -1},
            {-1, 0},
            { 1, 0},
            {0,  1}
        };

        public override void OnFocused()
        {
            (GetRoot() as Chip).bonus = Chip.BonusType.Bonus;
        }

        public override void OnUnfocused() =>
            (GetRoot() as Chip).bonus = Chip.BonusType.None;

        public override int GetLayer() => _renderer.sortingOrder;
        public override void SetLayer(int layer) => _renderer.sortingOrder = layer;
        public override bool OnClick(IHandlerVisitor visitor) => false;
        public override bool OnPressDown(IHandlerVisitor visitor) => true;
        public override bool OnMove(IHandlerVisitor visitor, Vector3 position) => true;
        public override bool OnSwap(IHandlerVisitor visitor, Side swapSide) => false;
        public override bool OnPressUp(IHandlerVisitor visitor) => true;
        /// <summary>
        /// A match on the chestnut itself does not freeze anything; only explosions and
        /// neighbouring matches call Freeze.
        /// </summary>
        public override bool OnMatch(MatchInfo info) => true;

        public override bool OnExplode(ExplosionInfo info)
        {
            if (lastMovesCount < SessionAssistant.MovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount + 1;
            }
            // An isOnce explosion freezes only if lastMovesCount, once raised to MovesCount + 1,
            // is still above MovesCount, which limits it to one per move. Other explosions always
            // call Freeze.
            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    Freeze();
                }
                return true;
            }
            Freeze();
            return true;
        }

        public override bool OnMatchNear(int nearId)
        {
            Freeze();
            return true;
        }

        public void Freeze()
        {
            // _freezeState is set only in this method, so a chestnut starts the freeze at most
            // once. Calls made while the session is not playing or has finished are ignored.
            if (_freezeState || SessionAssistant.logic.IsPlaying == false || SessionAssistant.logic.IsFinished)
            {
                return;
            }

            _lockSwap = true;
            _freezeState = !_freezeState;
            AudioAssistant.Shot("IceCrush");
            StartCoroutine(FreezeRoutine());
        }

        private IEnumerator FreezeRoutine()
        {
            _processParticles.Play();
            yield return Utils.WaitFor(SessionAssistant.main.CanIWait, 0.15f);

            // These increments are paired with the decrements at the end of the routine and must
            // stay that way. They happen only after the first wait.
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;

            yield return new WaitForSeconds(0.1f);
            _processParticles.Stop();
            
            ContentAssistant.main.GetItem("Frost_Boom", transform.position);
            var root = GetRoot();
            for (int i = 0; i < _freezeMap.GetLength(0); i++)
            {
                var freezeSlot = FieldAssistant.main.GetSlot(root.X + _freezeMap[i, 0], root.Y + _freezeMap[i, 1]);
                // Slots missing from the field, or slots holding a block ability, honey or a
                // block, are skipped.
                if (freezeSlot == null || SlotClear(freezeSlot) == false)
                    continue;

                var chip = freezeSlot.GetChip();
                // A neighbouring chestnut that is already freezing still receives ice, while one
                // that has not been triggered is left alone. Chips with any other listed ability
                // or of any listed type are skipped.
                if (chip == null ||                            // no chip
                    chip.collapseToPowerup ||                  // has triggers
                    chip.GetAbility<IceAbility>() != null ||   // has ice
                    (chip.GetAbility<IceChestnutAbility>() != null &&
                     !chip.GetAbility<IceChestnutAbility>()._freezeState) || // has other chestnut that is not freezing
                    chip.GetAbility<LockAbility>()       != null ||             // has lock
                    chip.GetAbility<SoapBubbleAbility>() != null ||             // has soap bubble
                    chip is GroundComposite     ||             // is ground
                    chip is ColoredItem         ||             // is colored item
                    chip is Panther             ||             // is panther
                    chip is Kangaroo            ||             // is kangaroo
                    chip is RiddleBox           ||             // is box with special count of lives
                    chip is ColorBottle         ||             // has special art (trash chip)
                    chip is FireworkBox         ||             // is firework (trash chip)
                    chip is ToyBox              ||             // is toy box (trash chip)
                    chip is HiddenAnimalBlockChip ||           // is hidden animal block
                    chip is StatueChip ||  // is statue
                    chip is Lawnmower          ||              // is lawnmower
                    chip is BallonChip         ||              // is chip with balloon riddle
                    chip is WaterNomadChip     ||              // is water nomad
                    chip is MushroomChip       ||              // is mushroom
                    chip is ChipShooter        ||              // is chip shooter
                    chip is SoapBubblesBottle  ||              // is soap bubbles bottle
                    chip is IceMushroom        ||              // is ice mushroom (trash chip)
                    chip is PlateFruits        ||              // is plate fruits (trash chip)
                    chip is AutoFeeder         ||              // is auto feeder (trash chip)
                    chip is ExplodingBox                       // is exploding box (firecrackers)
                )
                    continue;

                var ice = ContentAssistant.main.GetItem<IceAbility>("IceAbility");
                // New ice always starts at power 2, so it takes two hits to break.
                ice.SetPower(2);
                chip.AddAbility(ice, true);
            }

            (root as Chip).bonus = Chip.BonusType.None;
            SessionAssistant.main.Pool.Pop(
                "IceCrush", new AutoPushParticleEffect.Memento()
                {
                    position = transform.position,
                    rotation = Quaternion.identity
                });

            // Decrements run in the reverse order of the increments, before the chestnut detaches
            // and destroys itself as the routine's last step.
            SessionAssistant.main.matching--;
            SessionAssistant.main.animate--;
            root.RemoveAbility(this);
            Destroy(gameObject);
        }

        /// <summary>
        /// Returns true only when the slot has no BlockAbility, no HoneyAbility and no block.
        /// </summary>
        private bool SlotClear(Slot targetSlot)
        {
            return targetSlot.GetAbility<BlockAbility>() == null &&
                   targetSlot.GetAbility<HoneyAbility>() == null &&
                   targetSlot.GetBlock()                 == null;
        }
    }
}
