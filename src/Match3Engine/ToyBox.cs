/*
 * A box obstacle with a power level clamped to 0..2. Each accepted neighbouring match or explosion
 * lowers the level, plays crush effects and swaps the box sprite. Dropping below 0 starts
 * DestroyRoutine, which collects the toy if one is inside or otherwise plays a crush animation. It
 * then frees the slot and notifies IBlockDestroyEventHandler listeners. The toy sprite is shown
 * only at level 0 with a toy inside. AttackBox and DestroyRoutine are virtual for subtypes.
 */
using System.Collections;
using Core.InputModule.Handlers;
using DG.Tweening;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.ObjectPool;
using Match3Engine.Utility;
using UnityEngine;

namespace Match3Engine
{
    public class ToyBox : Chip
    {
        [SerializeField] protected bool _toyInside;
        [SerializeField] protected int _powerLevel;
        [SerializeField] protected SpriteRenderer _toyRenderer;
        [SerializeField] protected SpriteRenderer _boxRenderer;
        [SerializeField] protected Sprite[] _boxLevelSprites;

        protected bool _destroyProcessing;
        protected int _eventCountBorn;

        [SerializeField] protected string[] crushEffects;

        public virtual int PowerLevel => _powerLevel;

        protected override void Awake()
        {
            base.Awake();
            FieldAssistant.main.CacheItem(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize(Match3Level.CellData data)
        {
            _destroyProcessing = false;
            _eventCountBorn = SessionAssistant.EventCount;
            _toyInside = data.toyInside;
            // The clamp keeps the level a valid index, so _boxLevelSprites needs three entries.
            _powerLevel = Mathf.Clamp(data.toyBoxPowerLevel, 0, 2);
            _toyRenderer.gameObject.SetActive(_toyInside && _powerLevel <= 0);
            _boxRenderer.sprite = _boxLevelSprites[_powerLevel];
        }

        public bool Attack()
        {
            // The level counts down on each hit. For example, 2 becomes 1 and calls AttackBox,
            // while 0 becomes -1 and starts destruction. After that, both guards make further
            // attacks return false.
            if (_destroyProcessing == false && 0 <= _powerLevel)
            {
                _eventCountBorn = SessionAssistant.EventCount;
                _powerLevel--;
                if (0 <= _powerLevel)
                {
                    AttackBox();
                }
                else
                {
                    _destroyProcessing = !_destroyProcessing;
                    StartCoroutine(DestroyRoutine());
                }

                return true;
            }

            return false;
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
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
                    return Attack();
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return Attack();
            }
        }

        protected override bool DoMatchNear(int nearId) => Attack();

        protected virtual void AttackBox()
        {
            SessionAssistant.main.Pool.Pop("RedBoxCrash", new AutoPushParticleEffect.Memento
            {
                position = transform.position,
                rotation = Quaternion.identity
            });
            
            // The level-specific effect is clamped into the array. At level 1, two effects give
            // index 1 and a single effect gives index 0. The RedBoxCrash effect above plays on
            // every hit.
            var crushEffectId = crushEffects[Mathf.Clamp(_powerLevel, 0, crushEffects.Length - 1)];
            SessionAssistant.main.Pool.Pop(crushEffectId, new AutoPushParticleEffect.Memento
            {
                position = transform.position,
                rotation = Quaternion.identity
            });
            _toyRenderer.gameObject.SetActive(_toyInside && _powerLevel <= 0);
            AudioAssistant.Shot("Open_Toybox");
            _boxRenderer.sprite = _boxLevelSprites[_powerLevel];
        }

        protected virtual IEnumerator DestroyRoutine()
        {
            destroing = true;

            SessionAssistant.main.matching++;

            // Captured before ParentRemove so the final notification can still name the slot.
            var slot = parentSlot.slot;
            bool collecting;
            
            // Only a box holding a toy tries the collect flow. An empty box always takes the crush
            // branch.
            if (_toyInside)
            {
                collecting = SessionAssistant.logic.Collect(new CollectItemData
                {
                    id = id,
                    item = transform,
                    bornPos = transform.position,
                    prefabName = "ToyBoxToyCollectEffect",
                    upScale = 1f
                });
            }
            else
            {
                collecting = false;
            }

            if (collecting == true)
            {
                AudioAssistant.Shot("Open_Toybox_Well");
            }
            else
            {
                AudioAssistant.Shot("ChipCrush");
                animations.PlayDestroyAnimation(animController, false);
                // The matching counter stays raised until the crush animation finishes.
                yield return new WaitWhile(() => animController.isPlaying);
            }

            SessionAssistant.main.matching--;

            ParentRemove();

            Destroy(gameObject);
            
            EventManager.Notify<IBlockDestroyEventHandler>(n => n.OnBlockDestroy(slot));
        }
    }
}
