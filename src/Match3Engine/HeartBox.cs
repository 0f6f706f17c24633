/*
 * Stone box holding a heart with 0 to 3 hit points, each shown by a sprite from _stageList. Attack
 * removes points and blocks further hits until AttackRoutine's short delay ends. A hit that would
 * leave no points starts CollectHeartRoutine instead. That routine reports the heart to the
 * session logic and plays a destroy animation if collection is refused. It then removes the chip
 * from its slot and notifies jelly handlers. Matches next to the box hurt it only once HP is at or
 * below MatchNearReactThreshold, while explosions always hurt it.
 */
using System.Collections;
using System.Collections.Generic;

using Match3Engine.Core;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.Extension;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine
{
    public class HeartBox : Chip
    {
        public const int MinHP = 0;

        public const int MaxHP = 3;

        public const int MatchNearReactThreshold = 1;

        [SerializeField] private SpriteRenderer _bodyRenderer;

        [SerializeField] private Sprite[] _stageList;

        private int _healthPoint;

        private bool _attackBlocked;

        /// <summary>
        /// True while more than one point remains.
        /// </summary>
        public bool StoneBlocked => 1 < _healthPoint;

        public void Initialize(int hp)
        {
            _attackBlocked = false;
            // Example: hp 5 clamps to 3, which shows stage index 2.
            _healthPoint = Mathf.Clamp(hp, MinHP, MaxHP);
            SetStage(_healthPoint - 1);
        }

        public void Attack(int attackPoint)
        {
            if (_attackBlocked || _healthPoint <= 0) 
                return;

            //Лочим атаку на одну игровую лошадку
            _attackBlocked = !_attackBlocked;

            // Example: 3 points and attack 1 leaves 2; 1 point and attack 1 goes to collection, as
            // does attack 5 on 3 points.
            if (0 < _healthPoint - attackPoint)
            {
                _healthPoint -= attackPoint;
                StartCoroutine(AttackRoutine());
            }
            else
            {
                // _attackBlocked stays set on this path, so no further hit lands while the heart
                // is being collected.
                _healthPoint = 0;
                StartCoroutine(CollectHeartRoutine());
            }
        }

        protected override bool DoMatchNear(int nearId)
        {
            // With 2 or 3 points, nearby matches do nothing.
            if (_healthPoint <= MatchNearReactThreshold)
            {
                Attack(1);
            }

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

        protected override bool DoClick(global::Core.InputModule.Handlers.IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        private void SetStage(int stage)
        {
            _bodyRenderer.sprite = _stageList[stage];
        }

        private IEnumerator AttackRoutine()
        {
            AudioAssistant.Shot("BlockCrush");
            SessionAssistant.main.Pool.Pop("StoneHeartCrash", new AutoPushParticleEffect.Memento
            {
                position = transform.position,
                rotation = Quaternion.identity
            });
            SetStage(_healthPoint - 1);
            yield return new WaitForSeconds(0.1f);
            // Unblocks attacks after the crash effect has shown.
            _attackBlocked = !_attackBlocked;
        }

        private IEnumerator CollectHeartRoutine()
        {
            yield return new WaitForSeconds(0.1f);

            var source = SessionAssistant.logic;

            var collecting = source.Collect(new CollectItemData
            {
                id = id,
                item = transform,
                bornPos = transform.position,
                prefabName = "HeartBoxCollectEffect",
                upScale = 1.0f,
            });

            // The destroy animation plays only when the logic did not take the item.
            if (!collecting && animations.PlayDestroyAnimation(animController))
            {
                yield return new WaitWhile(() => animController.isPlaying);
            }

            // The slot is read before ParentRemove clears the link.
            var target = parentSlot.slot;

            ParentRemove();
            Destroy(gameObject);

            EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(target));
        }
    }
}
