/*
 * A bomb chip that blows up through an explosion object built from the radius maps in Constants,
 * or one supplied by SetExplosion. DestroyChip and any incoming explosion go through Attack, and a
 * flag lets ExplodeRoutine start only once. The routine raises the session event count, marks the
 * bomb as matching and animating, and plays the animation, effects and sound. It then waits for
 * the explosion to finish, leaves its slot, notifies jelly and bomb listeners, and passes a Fire
 * explosion to a steel plate in that slot. Focus shows the fuse and unfocus hides it.
 */
using System;
using System.Collections;
using Core.InputModule.Handlers;
using Match3Engine.Core;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.Chipset.Resource;
using Match3Engine.Core.EventSystem;
using Match3Engine.Explosions;
using Match3Engine.Extension;
using Match3Engine.Memento;
using Match3Engine.ObjectPool;
using UnityEngine;


namespace Match3Engine
{
    public class Bomb : Chip
    {
        [SerializeField] private GameObject _fuse;
        /// <summary>
        /// Static switch shared by every bomb; while true, clicks on any bomb are not passed to the
        /// visitor.
        /// </summary>
        public static bool LockDoubleTapForBomb = false;        
        /// <summary>
        /// The Range attribute only limits inspector input, so Awake clamps Radius again.
        /// </summary>
        [Range(0, 3)] public int Radius;
        public int Energy = 2;
        public bool isIgnoreEnergy;
        private bool _matching;
        private IExplosion _explosion;
        private bool _explodeProcessing;
        public bool IsExplosionOnce = false;   
        /// <summary>
        /// Set through CreateWithoutSound; it must be set before Start to silence the creation
        /// sound.
        /// </summary>
        private bool withoutSound=false;
  

        protected override void Awake()
        {
            base.Awake();
            
            _matching = false;
            _explodeProcessing = false;
            FieldAssistant.main.CacheItem(this);
            
            Radius = Mathf.Clamp(Radius, 0, 3);
            // Builds the default explosion from the clamped radius; SetExplosion can replace it
            // later.
            _explosion = new MapExplosion(Constants.GetExplosionMap(Radius), Constants.GetImpulseMap(Radius), Match3Engine.Core.Ability.Interact.Explosion.Fire);
        }

        protected void Start()
        {
            // Sound plays only when the field is shown and CreateWithoutSound was not called.
            if (!withoutSound && MonoSingleton<FieldCamera>.Instance.IsFieldShown)
            {
                AudioAssistant.Shot("CreateBomb");
            }
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the matching and animating marks in case the bomb is destroyed before
            // ExplodeRoutine does so, keeping the session counters balanced.
            Matching(false);
            Animating(false);
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void SetExplosion(IExplosion explosion)
        {
            _explosion = explosion;
        }

        public void ShowFuse()
        {
            _fuse.SetActive(true);
        }

        public void HideFuse()
        {
            _fuse.SetActive(false);
        }

        public void Attack(bool notify)
        {
            if (!_explodeProcessing)
            {
                // _explodeProcessing is false here, so this sets it to true and ignores repeated
                // triggers.
                _explodeProcessing = !_explodeProcessing;
                StartCoroutine(ExplodeRoutine(notify));                               
            }
        }
        
        public override void DestroyChip(bool notify = true)
        {
            Attack(notify);
        }

        protected override void DoFocused()
        {
            base.DoFocused();
            ShowFuse();
        }

        protected override void DoUnfocused()
        {
            base.DoUnfocused();
            HideFuse();
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            // Clicks are dropped while double taps are locked, while this bomb is exploding or
            // while input is locked; the call still reports the click as handled.
            if (!LockDoubleTapForBomb && !_explodeProcessing && !ControlAssistant.IsInputLocked)
            {             
                visitor.OnClick(this);
            }
            return true;
        }
        
        protected override bool DoExplode(ExplosionInfo info)
        {
            Attack(true);
            return true;
        }
        
        private IEnumerator ExplodeRoutine(bool notify)
        {
            SessionAssistant.EventCount++;
            Matching(true);
            Animating(true);
            animations.PlayDestroyAnimation(animController, false);
            
            // Crush and blot particles are spawned only for a radius that has an entry in
            // BombCrushEffects.
            if (Radius < Constants.BombCrushEffects.Length)
            {
                DoCrushEffect();
                DoBlotEffect();
            }
            
            // Radius is already clamped to 0–3 in Awake, so the index stays inside the first four
            // sounds.
            AudioAssistant.Shot(Constants.BombCrushSounds[Mathf.Min(3, Radius)]);

            // The bomb stays in its slot until the explosion finishes.
            yield return _explosion.Do(this);

            
            // parentSlot may be null; then no events are sent and no steel plate is hit.
            Slot targetSlot = parentSlot != null ? parentSlot.slot : null;
            ParentRemove();
            if (targetSlot != null)
            {
                if(notify)
                    EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(targetSlot));
                EventManager.Notify<IBombDestroyHandler>(n => n.OnBomb(Radius, _explosion, targetSlot));
                
                if (targetSlot.GetSteelPlate() != null)
                {
                    // The steel plate under the bomb gets a Fire explosion marked once-only when
                    // IsExplosionOnce is set.
                    targetSlot.GetSteelPlate().ProcessExplodeIn(new ExplosionInfo(Match3Engine.Core.Ability.Interact.Explosion.Fire, IsExplosionOnce));
                }
            }
            
            Matching(false);
            Animating(false);
            Destroy(gameObject);
        }

        private void DoCrushEffect()
        {
            string pref_path1 = Constants.BombCrushEffects[Radius];
            SessionAssistant.main.Pool.Pop(pref_path1,
                new Match3Engine.ObjectPool.AutoPushParticleEffect.Memento {position = transform.position, rotation = Quaternion.identity});
        }

        private void DoBlotEffect()
        {
            string pref_path2 = Constants.BombBlotEffects[Radius];
            SessionAssistant.main.Pool.Pop(pref_path2,
                new Match3Engine.ObjectPool.AutoPushParticleEffect.Memento {position = transform.position, rotation = Quaternion.identity});
        }

        private void Matching(bool value)
        {
            // Changes the session matching counter only on a real transition, so repeated calls
            // with the same value do not count twice.
            if (_matching != value)
            {
                _matching = value;
                matching = _matching;
                if(value){
                    SessionAssistant.main.matching++;
                }
                else{
                    SessionAssistant.main.matching--;                    
                }
                
            }
        }

        public void CreateWithoutSound()
        {
            this.withoutSound = true;
        }
    }
}
