/*
 * Turns a board chip into a cannon that charges on neighbouring matches and explosions and, once
 * charged, replaces a random eligible chip elsewhere with one drawn from a weighted set. Interact
 * counts hits onto ShooterBar, and reaching _interactLimit calls Shot, which starts ShotRoutine
 * while _processing blocks further hits until the routine ends. ShotRoutine picks a slot through
 * GetTargetSlot and the blacklist module, chooses a chip type, turns ShooterHead, and flies a
 * fireball along a straight or curved path before swapping the chips. ShooterHead clamps and
 * rotates the gun within an angular arc, and ShooterBar lights one lamp per hit.
 */
namespace Match3Engine
{
    using ObjectPool;
    using UnityEngine;
    using System.Linq;
    using System.Collections;
    using Utility;
    using static Core.Ability.Interact;
    using System;
    using DG.Tweening;
    using ChipShooterImpl;
    using global::Core.InputModule.Handlers;
    using Creator;

    public class ChipShooter : Chip
    {
        /// <summary>
        /// Height above both the start and the target of the two Bezier control points for curved
        /// shots; larger values arc higher.
        /// </summary>
        [SerializeField]
        public float _shootForce = 2.0f;
        /// <summary>
        /// Used as the fireball path tween duration in seconds, so a larger value flies slower.
        /// </summary>
        [SerializeField]
        public float _flySpeed = 2.0f;
        
        // Other
        public ShooterHead head;
        public ShooterBar progressBar;
        /// <summary>
        /// Hits needed to fire; it must not exceed the number of ShooterBar lamps, because
        /// ShooterBar.Set throws for values above its Max.
        /// </summary>
        [SerializeField]
        private int _interactLimit = 3;
        /// <summary>
        /// Number of sampled points in a curved flight path.
        /// </summary>
        [SerializeField]
        private int _pathPointCount = 15;

        // Privates
        private bool _processing;
        /// <summary>
        /// Records SessionAssistant.EventCount at the moment a shot is triggered.
        /// </summary>
        private int _eventCounter;
        private int _interactCounter;

        /// <summary>
        /// Chip types the shooter can place, each with a weight; filled through AddItem and copied
        /// for each shot.
        /// </summary>
        private WeightedCollection<Item> _chipSet;

        // Unity
        protected override void Awake()
        {
            base.Awake();

            _processing = false;
            _eventCounter = 0;
            _interactCounter = 0;

            _chipSet = new WeightedCollection<Item>();

            // Registers with the FieldAssistant item cache; OnDestroy removes it again.
            FieldAssistant.main.CacheItem(this);
            
            // Start with every lamp off.
            progressBar.Set(progressBar.Min);
        }

        protected override void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);

            base.OnDestroy();
            
            _chipSet = null;
        }

        // Public
        public void AddItem(Constants.ChipType id, float weight)
        {
            // A type already in the set is ignored, so its first weight is kept.
            if (!_chipSet.Collection.Any(i => i.Chip == id))
            {
                _chipSet.Collection.Add(new Item(id, weight));
            } 
        }

        public void RemoveItem(Constants.ChipType id)
        {
            // Only the first entry is removed; since AddItem refuses duplicates there is at most
            // one per type.
            if (_chipSet.Collection.Any(i => i.Chip == id))
            {
                Item item = _chipSet.Collection.First(i => i.Chip == id);
                _chipSet.Collection.Remove(item);
            }
        }

        protected override bool DoMatch(MatchInfo info)
        {
            return true;
        }

        protected override bool DoMatchNear(int nearId)
        {
            // Every neighbouring match counts as one hit toward the charge.
            Interact();
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // Once per move for isOnce explosions: e.g. MovesCount 5 and lastMovesCount 0 make it
            // 6, the first isOnce explosion drops it to 5 and interacts, and a second one in the
            // same move finds 5 < 5 false and does nothing. Explosions without isOnce always
            // interact.
            if (lastMovesCount < SessionAssistant.MovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount + 1;
            }
            
            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    Interact();
                }

                return true;
            }

            Interact();
            return true;
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }
        
        protected override bool DoSwap(IHandlerVisitor visitor, Side swapSide)
        {
            visitor.OnSwap(this, swapSide);
            return true;
        }

        // Privates

        private void Interact()
        {
            // Hits are ignored while a shot is running and outside active, unfinished play.
            if (!_processing && SessionAssistant.logic.IsPlaying && !SessionAssistant.logic.IsFinished)
            {
                _interactCounter++;
                
                progressBar.Set(_interactCounter);

                // Example: with limit 3 the third hit lights three lamps, resets the counter and
                // fires; ShotRoutine turns the lamps off when it ends.
                if (_interactLimit <= _interactCounter)
                {
                    _eventCounter = SessionAssistant.EventCount;
                    _interactCounter = 0;
                    
                    Shot();
                }
            }
        }

        private void Shot()
        {
            if (!_processing)
            {
                // _processing becomes true here and is flipped back at the very end of
                // ShotRoutine.
                _processing = !_processing;
                StartCoroutine(ShotRoutine());
            }
        }
        
        private IEnumerator ShotRoutine()
        {
            yield return new WaitForSeconds(0.1f);
            // Waits a moment, then waits for SessionAssistant.main.CanIFinish through
            // Utils.WaitFor before starting.
            yield return Utils.WaitFor(SessionAssistant.main.CanIFinish, 0.15f);

            // Both counters stay raised for the whole routine and are decremented at its end, also
            // when no target or no chip is found.
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;

            bool searching = true;

            BlacklistModule blacklist = SessionAssistant.logic.GetMatch3MiniLogic<BlacklistModule>();
            
            Slot targetSlot = null;
            Chip targetChip = null;
            Chip newChip = null;
            
            int count = 0;
            
            while (searching)
            {
                targetSlot = GetTargetSlot(blacklist);

                if (targetSlot != null)
                {
                    targetChip = targetSlot.GetChip();

                    // The search ends when the found slot has no chip, ChipSet.HasChip accepts its
                    // id, or the logic's CollectionItem rejects it; any other result waits one
                    // frame and retries.
                    if (targetChip == null || ChipSet.HasChip(targetChip.id) || !SessionAssistant.logic.CollectionItem(targetChip.id))
                    {
                        searching = false;
                    }
                    else
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
                
                ++count;

                // The loop runs at most 51 times; after a break targetSlot keeps the last slot
                // found, which may be null.
                if (count > 50)
                {
                    break;
                }
            }

            if (targetSlot != null)
            {
                // Works on a copy so types that fail can be dropped for this shot without changing
                // _chipSet.
                WeightedCollection<Item> set = new WeightedCollection<Item>();

                for (int i = 0; i < _chipSet.Collection.Count; i++)
                {
                    set.Collection.Add(new Item(_chipSet.Collection[i].Chip, _chipSet.Collection[i].Weight));
                }

                while (set.Collection.Count != 0)
                {
                    Item chipItem = set.GetRandomWeightedItem();
                    newChip = ChipCreator.GetChip(chipItem.Chip, targetSlot.transform.position);
                
                    // A type ChipCreator cannot create is removed and the weights recalculated; if
                    // every type fails, newChip stays null and nothing is fired.
                    if (newChip == null)
                    {
                        set.Collection.Remove(chipItem);
                        set.RecalculateWeights();
                    } 
                    else
                    {
                        break;
                    }
                }
            }

            if (newChip != null)
            {
                // The new chip stays hidden until the fireball lands.
                newChip.gameObject.SetActive(false);
                
                // GetTargetSlot skips banned slots, so this target cannot be picked again until
                // Unban after the flight.
                blacklist.Ban(targetSlot);
                targetSlot.ShowSelection();
                
                Vector3 direction = targetSlot.transform.position - transform.position;
                Vector3 targetDirection = direction.normalized;
                
                Vector3 shootDirection;
                Vector3[] flyPath;

                // Inside the gun's arc the shot is a straight line from the gun tip; otherwise a
                // cubic Bezier rises _shootForce above both ends, sampled into _pathPointCount
                // points, and the gun aims along its first segment.
                if (head.FixedlyShootZone(targetDirection))
                {
                    shootDirection = targetDirection;
                    flyPath = new[]
                    {
                        head.GetGunPosition(),
                        targetSlot.transform.position
                    };
                } 
                else
                {
                    flyPath = new Vector3[_pathPointCount];
                    
                    Vector3 start = transform.position + Vector3.up * head.gunPosition;
                    Vector3 anchorStart = start + Vector3.up * _shootForce;
                    Vector3 anchorEnd = targetSlot.transform.position + Vector3.up * _shootForce;
                    Vector3 end = targetSlot.transform.position;
                    
                    SimpleBezierPath.GetPath(start, anchorStart, anchorEnd, end, ref flyPath);

                    Vector3 pathDirection = flyPath[1] - flyPath[0];
                    shootDirection = pathDirection.normalized;
                }

                yield return head.RotateRoutine(shootDirection);

                SessionAssistant.main.Pool.Pop("ChipShooterShot",
                    new AutoPushParticleEffect.Memento
                    {
                        position = head.GetGunPosition(),
                        rotation = Quaternion.FromToRotation(Vector3.up, head.GetGunDirection())
                    });
                AudioAssistant.Shot("Cannon_Shot");
                
                yield return new WaitForSeconds(0.1f);
                
                FireballFly fireball = ContentAssistant.main.GetItem<FireballFly>("FireballFlyEffect", flyPath[0]);
                fireball.transform.localScale = Vector3.zero;
                
                float duration = _flySpeed;
                
                // The linear ease keeps a constant speed along the points, while PathMode.Ignore
                // leaves the fireball's rotation as it is.
                var pathTween = fireball.transform.DOPath(flyPath, duration, PathType.Linear, PathMode.Ignore, 2, Color.red).SetEase(Ease.Linear);
                var scaleTween = fireball.transform.DOScale(0.4f, 0.35f);
                
                Sequence sequence = DOTween.Sequence();
                
                sequence.Append(pathTween);
                sequence.Join(scaleTween);
                
                // Waits for the longer of the joined tweens: e.g. _flySpeed 2 against the 0.35 s
                // scale gives 2 s.
                yield return new WaitForSeconds(sequence.Duration());
                
                blacklist.Unban(targetSlot);
                targetSlot.HideSelection();

                // The slot's chip is read again after the flight rather than reusing targetChip,
                // and whatever is there is destroyed before the new chip is placed.
                Chip targetSlotChip = targetSlot.GetChip();

                if (targetSlotChip != null)
                {
                    targetSlotChip.DestroyChip(false);
                }

                Destroy(fireball.gameObject);
                
                newChip.gameObject.SetActive(true);
                
                targetSlot.SetChip(newChip);
            }
            
            SessionAssistant.main.matching--;
            SessionAssistant.main.animate--;

            // Clears the bar and releases _processing so later hits can charge again.
            progressBar.Set(progressBar.Min);
            _processing = !_processing;
        }

        /// <summary>
        /// Random slot from FieldAssistant whose chip exists, has no powerup, is not banned and may
        /// be replaced according to the level logic.
        /// </summary>
        private Slot GetTargetSlot(IBlacklist<Slot> blacklist)
        {
            return FieldAssistant.main.GetRandomSlotToReplaceChip(true, s =>
            {
                return !blacklist.Baned(s) && s.GetChip() && s.GetChip().powerup == Chip.PowerupType.None
                                           && SessionAssistant.logic.CanReplaceItem(s.GetChip().id);
            });
        }
        
        /// <summary>
        /// Length of the polyline through the points; 0 for fewer than two points.
        /// </summary>
        private float Distance(Vector3[] array)
        {
            float distance = 0f;

            for (int i = 1; i < array.Length; i++)
            {
                distance += Vector3.Distance(array[i - 1], array[i]);
            }
            
            return distance;
        }

        // Structure
        private struct Item : IWeightObject
        {
            public Item(Constants.ChipType chip, float weight)
            {
                Chip = chip;
                Weight = weight;
            }

            public Constants.ChipType Chip { get; private set; }
            
            public float Weight { get; private set; }
        }
    }
    
    public class FireballFly : FlyAnimation
    {
        public float _flySpeed = 5f;
        
        public event Action<FireballFly> OnDestination;

        // FlyAnimation
        public override float FlyTo(Vector3 targetPosition, Vector3 scale, float timeScale = 1f)
        {
            var tween = DOTween.Sequence();
            return tween.Duration();
        }
        
        private void OnCompleteSequence()
        {
            // OnDestination is raised only when something is subscribed.
            if (OnDestination != null)
            {
                OnDestination.Invoke(this);
            }
        }
    }
}

namespace Match3Engine.ChipShooterImpl
{
    using UnityEngine;
    using System.Collections;
    
    /// <summary>
    /// Row of lamp objects showing the charge; Value lights the first Value lamps.
    /// </summary>
    public class ShooterBar : MonoBehaviour 
    {
        [SerializeField]
        private GameObject[] _lights;

        public int Min
        {
            get { return 0; }
        }

        public int Max
        {
            get { return _lights.Length; }
        }

        public int Value { get; private set; }

        /// <summary>
        /// Accepts 0 through the lamp count and throws ArgumentException otherwise; e.g. with 3
        /// lamps Set(2) turns lamps 0 and 1 on and lamp 2 off.
        /// </summary>
        public void Set(int value)
        {
            if (Min <= value && value <= Max)
            {
                Value = value;
                
                for (int i = 0; i < _lights.Length; i++)
                {
                    _lights[i].SetActive(i < value);
                }
            }
            else
            {
                throw new System.ArgumentException("Out of range value!");
            }
        }
    }

    public class ShooterHead : MonoBehaviour
    {
        private Coroutine _rotationRoutine;
        [SerializeField, Range(1f, 360f)]
        private float _gunAngle = 45f;
        [Range(1f, 360f)]
        public float rotateSpeed = 1f;
        [Range(0f, 1f)]
        public float gunPosition = 0.5f;

        /// <summary>
        /// Current gun direction; its value at Awake becomes the reference for every rotation the
        /// head applies.
        /// </summary>
        [SerializeField, HideInInspector]
        private Vector3 _gunDirection = Vector3.up;
        /// <summary>
        /// One edge of the firing arc; the other edge is this direction rotated by -_gunAngle
        /// around Z.
        /// </summary>
        [SerializeField, HideInInspector]
        private Vector3 _gunLimitDirection = Vector3.up;
        
        private Vector3 _gunStartDirection = Vector3.up;
        
        private void Awake() 
        {
            _gunStartDirection = _gunDirection;
        }

        public float GetGunAngle()
        {
            return _gunAngle;
        }
        
        /// <summary>
        /// Gun tip: gunPosition units along the current direction from the head's position.
        /// </summary>
        public Vector3 GetGunPosition()
        {
            return transform.position + _gunDirection * gunPosition;
        }
        
        public Vector3 GetGunDirection()
        {
            return _gunDirection;
        }
        
        public void SetGunDirection(Vector3 direction)
        {
            // The stored direction is clamped to the firing arc.
            _gunDirection = LimitGunDirection(direction);
        }

        public Vector3 GetLimitDirection()
        {
            return _gunLimitDirection;
        }
        
        public void SetLimitDirection(Vector3 direction)
        {
            _gunLimitDirection = direction;
        }
        
        public Vector3 GetClockwiseLimit()
        {
            return _gunLimitDirection;
        }
        
        public Vector3 GetCounterClockwiseLimit()
        {
            return Quaternion.AngleAxis(-_gunAngle, Vector3.forward) * _gunLimitDirection;
        }
        
        public bool FixedlyShootZone(Vector3 targetDirection)
        {
            // Inside when the signed angle from target to limit about Z lies in 0.._gunAngle; e.g.
            // with _gunAngle 45, 30 degrees is inside, while -10 and 60 are not.
            float sa = Vector3.SignedAngle(targetDirection, _gunLimitDirection, Vector3.forward);
            return 0f <= sa && sa <= _gunAngle;
        }
        
        public IEnumerator RotateRoutine(Vector3 targetDirection)
        {
            // Rotations are expressed relative to the direction captured in Awake, so
            // transform.rotation and _gunDirection stay in step.
            Quaternion startRotation = Quaternion.FromToRotation(_gunStartDirection, _gunDirection);
            Quaternion finishRotation = Quaternion.FromToRotation(_gunStartDirection, targetDirection);
            
            float elapsedTime = 0f;
	        
            float targetAngle = Vector3.Angle(_gunDirection, targetDirection);
            // rotateSpeed is degrees per second: 90 degrees at speed 45 takes 2 s, and a zero
            // angle skips the loop.
            float time = targetAngle / rotateSpeed;

	        while (elapsedTime < time)
            {
			    elapsedTime += Time.deltaTime;
            
                // Quaternion.Slerp clamps t to 1, so when elapsedTime passes time on the last
                // frame the gun lands exactly on the target.
                _gunDirection = (Quaternion.Slerp(startRotation, finishRotation, elapsedTime / time)) * _gunStartDirection;
                transform.rotation = Quaternion.FromToRotation(_gunStartDirection, _gunDirection);
                
                yield return new WaitForEndOfFrame();
		    }

            yield return null;
	    }
	    
	    private Vector3 LimitGunDirection(Vector3 targetDirection)
	    {
            float sa = Vector3.SignedAngle(targetDirection, _gunLimitDirection, Vector3.forward);

            // Clamp to the arc: at or below 0 degrees returns the limit direction, at or above
            // _gunAngle the opposite edge, otherwise the direction unchanged.
            if (sa <= 0f)
            {
                return _gunLimitDirection;
            }
            else if (_gunAngle <= sa)
            {
                Quaternion r = Quaternion.AngleAxis(-_gunAngle, Vector3.forward);
                return (r * _gunLimitDirection).normalized;
            }
            
	        return targetDirection;
	    }
    }
}
