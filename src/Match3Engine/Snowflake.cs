/*
 * A collectible board piece removed by the first direct match, neighbouring match or accepted
 * explosion that reaches it. All three paths call Collect, whose _collected flag lets only the
 * first start CollectRoutine. The routine keeps SessionAssistant.main.matching raised until its
 * animation ends, then leaves its slot and destroys its GameObject.
 */
using System.Collections;
using Core.InputModule.Handlers;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine
{
    public class Snowflake : Chip
    {
        private bool _collected;

        protected override void Awake()
        {
            base.Awake();
            _collected = false;

            FieldAssistant.main.CacheItem(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize(Match3Level.CellData data)
        {
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // This pair of checks accepts only one isOnce explosion per move count. For example,
            // with lastMovesCount 3 and MovesCount 5 it becomes 6, the check below passes and
            // stores 5. A second isOnce explosion in the same move sees 5 < 5 as false and returns
            // false.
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
                else
                {
                    return false;
                }   
            }
            else
            {
                return Collect();
            }
        }

        protected override bool DoMatchNear(int nearId) => Collect();

        protected override bool DoMatch(MatchInfo info) => Collect();

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        private bool Collect()
        {
            if (_collected == false)
            {
                // Flips false to true, so any later call returns false.
                _collected = !_collected;

                StartCoroutine(CollectRoutine());

                return true;
            }

            return false;
        }

        private IEnumerator CollectRoutine()
        {
            SessionAssistant.main.matching++;

            // If the session collect flow takes the piece, it only plays a sound. Otherwise the
            // piece waits out any running animation, then plays its destroy animation, the crush
            // sound and a pooled particle.
            var collecting = SessionAssistant.logic.Collect(new CollectItemData
            {
                id = id,
                item = transform,
                bornPos = transform.position,
                prefabName = "SnowflakeCollectEffect",
                upScale = 1f
            });

            if (collecting == true)
            {
                AudioAssistant.Shot("JamBottom");
            }
            else
            {
                yield return new WaitWhile(() => animController.isPlaying);

                animations.PlayDestroyAnimation(animController, false);

                AudioAssistant.Shot("ChipCrush");

                SessionAssistant.main.Pool.Pop("SnowCrash", new AutoPushParticleEffect.Memento
                {
                    position = transform.position,
                    rotation = Quaternion.identity
                });
            }

            // Sent while parentSlot still refers to this piece's slot, before ParentRemove below.
            EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(parentSlot.slot));

            yield return new WaitWhile(() => animController.isPlaying);

            SessionAssistant.main.matching--;

            ParentRemove();

            Destroy(gameObject);
        }
    }
}
