/*
 * Chip that freezes itself when hit and is collected when it rests on a slot with a collector.
 * Freeze sets _selfFreeze and runs SelfFreezeRoutine. That routine raises the animate and matching
 * counters, plays particles, spawns a frost effect and adds a power-2 IceAbility to the chip
 * itself. Focusing the chip clears _selfFreeze. Update starts Collect once the chip sits still on
 * a collector slot with no gravity lock, swap animation, collapse, or pending freeze or
 * collection. Collect reports the chip to the session logic, logs an exception if the logic
 * refuses, then removes and destroys the chip.
 */
using System;
using System.Collections;
using Match3Engine.Abilities;
using Match3Engine.Core;
using static Match3Engine.Core.Ability.Interact;
using UnityEngine;

namespace Match3Engine
{
    public class IceMushroom : Chip
    {
        [SerializeField] private ParticleSystem _processParticles;

        private bool _selfFreeze;
        private bool _processing;
        private bool _collecting;
        
        public void Freeze()
        {
            // The three flags keep a freeze from starting during another freeze or during
            // collection.
            if (_selfFreeze || _collecting || _processing)
                return;

            //после разморозки ледибомба заморозит себя
            _selfFreeze = !_selfFreeze;

            StartCoroutine(SelfFreezeRoutine());
        }

        public void UnFreeze()
        {
            if (_selfFreeze)
            {
                _selfFreeze = !_selfFreeze;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _processParticles.Stop();
            
            FieldAssistant
                .main
                .CacheItem(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            FieldAssistant
                .main
                .RemoveCachedItem(this);
        }

        protected override void DoFocused()
        {
            // Focus clears only the flag; an IceAbility already added stays on the chip.
            UnFreeze();
        }

        protected override void DoUnfocused()
        {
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
                    Freeze();
                }
                return true;
            }
            
            Freeze();
            return true;
        }

        protected override bool DoMatch(MatchInfo info)
        {
            return base.DoMatch(info);
        }

        protected override bool DoMatchNear(int nearId)
        {
            Freeze();
            return true;
        }

        protected override void Update()
        {
            base.Update();

            // Collection needs the chip at its slot position (Unity's Vector3 == uses a small
            // tolerance), a collector on the slot, and no collapse in progress.
            if (LockGravity || !parentSlot || transform.position != parentSlot.transform.position || swappingAnim ||
                !parentSlot.slot || !parentSlot.slot.GetCollector() || _collecting || _selfFreeze || _processing ||
                SessionAssistant.main.collapsing != 0) return;

            StartCoroutine(Collect());
        }

        private IEnumerator SelfFreezeRoutine()
        {
            // While set, both Update's collection and another Freeze are held off until the ice is
            // applied.
            _processing = true;
            _processParticles.Play();
            
            SessionAssistant
                .main
                .animate++;
            
            SessionAssistant
                .main
                .matching++;
            
            yield return new WaitForSeconds(0.1f);

            _processParticles.Stop();

            ContentAssistant.main.GetItem("Frost_Boom", transform.position);

            var iceAbility = ContentAssistant.main.GetItem<IceAbility>("IceAbility");
            iceAbility.SetPower(2);

            // The ice goes onto this chip itself, not onto its neighbours.
            this.AddAbility(iceAbility, true);

            SessionAssistant
                .main
                .matching--;
            
            SessionAssistant
                .main
                .animate--;

            _processing = false;
        }

        private IEnumerator Collect()
        {
            _processParticles.Play();
            matching = true;
            // Set at once so Update does not start a second Collect on the next frame. It is never
            // cleared, because the chip is destroyed at the end.
            _collecting = true;

            yield return new WaitForSeconds(0.1f);

            var source = SessionAssistant.logic;

            var collecting = source.Collect(new CollectItemData
            {
                id = id,
                item = transform,
                bornPos = transform.position,
                upScale = 1.0f,
                prefabName = "IceMushroomCollectEffect"
            });

            // A refused collection is only logged; the chip is still removed and destroyed below.
            if (!collecting)
            {
                Debug.LogException(new Exception("Not collect ice mushroom!"), this);
            }

            AudioAssistant.Shot("JamBottom");
            
            matching = false;
            ParentRemove();
            Destroy(gameObject);
        }
    }
}
