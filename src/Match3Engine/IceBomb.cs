/*
 * Bomb chip that takes hits and counts spent moves. Attack removes points with a short cooldown
 * and destroys the bomb when none remain. The bomb listens to the moves-changed event, and after
 * moveDelay qualifying moves it starts FreezeDestroyRoutine. That routine waits until the session
 * can wait, then raises the animate and matching counters and spawns a frost effect. It gives a
 * power-2 IceAbility to chips in the four side neighbours, or places an iced DummyChip in empty
 * ones, skipping slots with honey or a block. Finally it puts an iced dummy on its own slot and
 * destroys itself.
 */
using System.Collections;
using Match3Engine.Abilities;
using Match3Engine.Core;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Extension;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine
{
    public class IceBomb : Chip
    {
        private int _healthPoint;
        private int _freezeMoveDelay;

        private bool _attackCooldown;
        private bool _freezeStarted;

        /// <summary>
        /// Offsets for the four side neighbours, one {dx, dy} pair per row; diagonal slots are not
        /// frozen.
        /// </summary>
        private int[,] _freezeMap = new int[4, 2]
        {
            {0, -1},
            {-1, 0},
            {1, 0},
            {0, 1},
        };

        public int HP => _healthPoint;

        public void Initialize(int hp, int moveDelay)
        {
            _attackCooldown = false;
            _freezeStarted = false;
            // HP is not clamped, unlike the other boxes.
            _healthPoint = hp;
            _freezeMoveDelay = moveDelay;
        }

        public void Attack(int attackPoint)
        {
            // The cooldown flag blocks hits until AttackRoutine flips it back after 0.1 s.
            if (_attackCooldown || _healthPoint <= 0)
                return;

            //Лочим атаку на одну игровую лошадку
            _attackCooldown = !_attackCooldown;

            // Example: 2 points and attack 1 leaves 1; 1 point and attack 1 drops to 0 and starts
            // DestroyRoutine.
            if (0 < _healthPoint - attackPoint)
            {
                _healthPoint -= attackPoint;
                StartCoroutine(AttackRoutine());
            }
            else
            {
                _healthPoint = 0;
                StartCoroutine(DestroyRoutine());
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Subscribed here and unsubscribed in OnDestroy, so a destroyed bomb stops counting
            // moves.
            SessionAssistant.OnMovesCountWasChanged += OnMoveHandler;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SessionAssistant.OnMovesCountWasChanged -= OnMoveHandler;
        }

        protected override bool DoMatchNear(int nearId)
        {
            Attack(1);
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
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
                    Attack(1);
                }
                return true;
            }
            
            Attack(1);
            return true;
        }

        private void OnMoveHandler(int prevMoves, int newMoves)
        {
            // A move counts only when the moves count went down while the session is playing, not
            // finished, and still has moves left.
            if (!(prevMoves > newMoves && SessionAssistant.logic.IsPlaying && !SessionAssistant.logic.IsFinished &&
                  0 < SessionAssistant.logic.MovesCount)) 
                return;
            
            // With moveDelay 3 the bomb goes off on the third spent move. Later moves do not start
            // another freeze routine.
            if (!_freezeStarted && --_freezeMoveDelay <= 0)
            {
                _freezeStarted = true;
                StartCoroutine(FreezeDestroyRoutine());
            }
        }

        private IEnumerator AttackRoutine()
        {
            yield return new WaitForSeconds(0.1f);
            _attackCooldown = !_attackCooldown;
        }

        private IEnumerator DestroyRoutine()
        {
            yield return new WaitForSeconds(0.1f);
            Destroy(gameObject);
        }

        private IEnumerator FreezeDestroyRoutine()
        {
            //Ждем удобное время игры
            yield return Utils.WaitFor(SessionAssistant.main.CanIWait, 0.15f);

            SessionAssistant
                .main
                .animate++;
            
            SessionAssistant
                .main
                .matching++;

            yield return new WaitForSeconds(0.1f);

            ContentAssistant.main.GetItem("Frost_Boom", transform.position);

            for (var i = 0; i < _freezeMap.GetLength(0); i++)
            {
                // The slot lookup may return null at the field edge, which the check below skips.
                var slot = FieldAssistant.main.GetSlot(X + _freezeMap[i, 0], Y + _freezeMap[i, 1]);

                if (slot != null && SlotClear(slot))
                {
                    var chip = slot.GetChip();

                    if (chip != null)
                    {
                        // Chips that are already locked, already iced, or a ground tile are left
                        // as they are.
                        if (chip.GetAbility<LockAbility>() == null
                            && chip.GetAbility<IceAbility>() == null &&
                            chip.GetComponent<GroundComposite>() == null)
                        {
                            var iceAbility = ContentAssistant.main.GetItem<IceAbility>("IceAbility");
                            iceAbility.SetPower(2);

                            chip.AddAbility(iceAbility, true);
                        }
                    }
                    else
                    {
                        var iceAbility = ContentAssistant.main.GetItem<IceAbility>("IceAbility");
                        iceAbility.SetPower(2);

                        // An empty slot gets a dummy chip so the ice has something to sit on.
                        var dummyChip = ContentAssistant.main.GetItem<Chip>("DummyChip", slot.transform.position);
                        dummyChip.AddAbility(iceAbility, true);

                        slot.SetChip(dummyChip);          
                    }
                }
            }

            // The bomb's own slot is frozen regardless of SlotClear.
            FreezeParentSlot();

            // Counters are lowered in reverse order of being raised, before the bomb is destroyed.
            SessionAssistant
                .main
                .matching--;

            SessionAssistant
                .main
                .animate--;

            Destroy(gameObject);
        }

        private void FreezeParentSlot()
        {
            var iceAbility = ContentAssistant.main.GetItem<IceAbility>("IceAbility");
            iceAbility.SetPower(2);

            var s = parentSlot.slot;

            var dummyChip = ContentAssistant.main.GetItem<Chip>("DummyChip", s.transform.position);
            dummyChip.AddAbility(iceAbility, true);

            s.SetChip(dummyChip);
        }

        private bool SlotClear(Slot targetSlot)
        {
            // A slot qualifies only without honey and without a block.
            return targetSlot.GetAbility<HoneyAbility>() == null
                   && targetSlot.GetBlock() == null;
        }
    }
}
