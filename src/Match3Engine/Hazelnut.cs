/*
 * Models a chip that breaks over up to three stages. Initialize sets the starting stage. Each
 * explosion goes through DoExplode to Attack, which lowers the stage and plays a sound and an
 * effect; on the last stage, it collects and destroys the chip instead. Neighbouring matches leave
 * it untouched, and clicks are handed to the input visitor. It stays in the FieldAssistant cache
 * until it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.ObjectPool;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Match3Engine
{
    public class Hazelnut : Chip
    {
        [SerializeField]
        protected string collectEffectKey;
        public List<Sprite> stageSpriteList;
        public SpriteRenderer _spriteRenderer;
        public string[] crushEffects;

        protected int _stage;

        protected override void Awake()
        {
            base.Awake();
            FieldAssistant.main.CacheItem(this);
        }

        public void Initialize(int stage)
        {
            _stage = stage;
            UpdateStage(_stage);
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // An explosion marked isOnce acts only when the move count is below lastMovesCount,
            // and then stores that count. A second such explosion at the same count is skipped.
            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    Attack();
                }
                return true;
            }
            Attack();
            return true;
        }

        public override bool OnMatchNear(int nearId)
        {
            return false;
        }

        protected override bool DoMatchNear(int nearId)
        {
            return false;
        }

        protected override bool DoMatch(MatchInfo info)
        {
            return true;
        }

        private void Attack()
        {
            // Stage 1 drops to 0 and is collected instead of redrawn.
            if (_stage == 1)
            {
                _stage--;
                AudioAssistant.Shot("Hazelnut_Break_2");
                StartCoroutine(CollectRoutine());
            }
            else if (_stage > 0)
            {
                if (_stage == 3)
                {
                    AudioAssistant.Shot("Hazelnut_Break_1");
                }
                else
                {
                    AudioAssistant.Shot("Hazelnut_Break_2");
                }
                _stage--;
                UpdateStage(_stage);
            }
            else
            {
                // At stage 0 or below nothing happens, so extra hits after the last break play no
                // sound or effect.
                return;
            }
            
            // Indexed by the lowered stage: going from 3 to 2 pops crushEffects[2], and going from
            // 1 to 0 pops crushEffects[0].
            SessionAssistant.main.Pool.Pop(crushEffects[_stage], new AutoPushParticleEffect.Memento()
            {
                position = transform.position,
                rotation = Quaternion.identity,
            });
        }

        protected void UpdateStage(int stage)
        {
            // Reads the _stage field, not the parameter. Stage 3 shows the sprite at index 2, and
            // the index is clamped to 0..3.
            _spriteRenderer.sprite = stageSpriteList[Mathf.Clamp(_stage - 1, 0, 3)];
        }

        IEnumerator CollectRoutine()
        {
            // Waits one frame before collecting.
            yield return null;
            // Collects only if the level's task list has a task with target id 1030. The chip is
            // destroyed either way.
            if ((SessionAssistant.logic as CollectLevelLogic).TaskList.Find(x => x.TargetId == 1030) != null)
            {
                SessionAssistant.main.processing++;

                SessionAssistant.logic.Collect(new CollectItemData()
                {
                    id = id,
                    item = transform,
                    bornPos = transform.position,
                    prefabName = "HazelnutCollectEffect",
                    upScale = 1f,
                });

                SessionAssistant.main.processing--;
            }
            Destroy(gameObject);
        }

        protected override bool DoClick(global::Core.InputModule.Handlers.IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        protected override void OnDestroy()
        {
            destroing = true;
            // Tells block-destroy handlers which slot this chip sat in before the base teardown
            // runs.
            EventManager.Notify<IBlockDestroyEventHandler>(n => n.OnBlockDestroy(parentSlot.slot));

            base.OnDestroy();
            
            FieldAssistant.main.RemoveCachedItem(this);
        }
    }
}
