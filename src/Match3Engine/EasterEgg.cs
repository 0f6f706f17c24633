/*
 * A colour-bound egg chip that stays in the field's item cache for its lifetime. It is collected
 * either by an explosion or by a match of its target colour next to it. Collect lets only the
 * first trigger through and starts a routine that holds the session's matching counter. The level
 * either takes the egg as a collect item, or the egg plays its destroy animation; after that the
 * chip leaves its slot and is destroyed.
 */
using Match3Engine.Builder.Resource;
using static Match3Engine.Core.Ability.Interact;
using Core.InputModule.Handlers;
using Match3Engine.ObjectPool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class EasterEgg : Chip
    {
        [SerializeField] private SpriteRenderer _bodyRenderer;
        [SerializeField] private EasterEggResource _resource;

        [SerializeField] private int _targetReactionColor = -1;
        private bool _destroyed = false;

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

        public void Initialize(int color)
        {
            _destroyed = false;
            _targetReactionColor = color;
            // color indexes the resource's sprites array, so it must lie within that array's
            // bounds.
            _bodyRenderer.sprite = _resource.sprites[color];
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // Explosions marked isOnce collect the egg at most once per move: with lastMovesCount
            // 3 and MovesCount 5, lastMovesCount becomes 6, the check 5 < 6 passes and stores 5,
            // and a second once-explosion in the same move finds 5 < 5 false and returns false.
            if (lastMovesCount < SessionAssistant.MovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount + 1;
            }

            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    return Collect();
                }
                return false;
            }
            else
            {
                return Collect();
            }
        }

        protected override bool DoMatchNear(int nearId)
        {
            bool destroy;

            if (nearId == _targetReactionColor)
            {
                destroy = Collect();
            }
            else
            {
                return false;
            }

            return destroy;
        }
        bool Collect()
        {
            if (!_destroyed)
            {
                _destroyed = !_destroyed;
                StartCoroutine(CollectRoutine());
                return true;
            }
            return false;
        }
        IEnumerator CollectRoutine()
        {
            SessionAssistant.main.matching += 1;
            LevelLogic level = SessionAssistant.logic;
            CollectItemData collectData = new CollectItemData();
            collectData.id = this.id;
            collectData.item = this.transform;
            collectData.bornPos = this.transform.position;
            // The collect effect prefab is chosen by colour; for example, colour 2 gives
            // EasterEggCollectEffect_2.
            collectData.prefabName = "EasterEggCollectEffect_" + this._targetReactionColor;
            collectData.upScale = 1f;

            bool collecting = level.Collect(collectData);
            if (!collecting)
            {
                animations.PlayDestroyAnimation(animController);
                AudioAssistant.Shot("ChipCrush");
                // Waits until the destroy animation stops before the matching counter is released
                // and the chip is removed.
                yield return new WaitWhile(() => animController.isPlaying);
            }
            SessionAssistant.main.matching -= 1;
            ParentRemove();
            Destroy(gameObject);
        }

    }
}
