using System.Collections;
using Core.InputModule.Handlers;
using Match3Engine.Core.Ability;
using Match3Engine.Core.EventSystem;
using static Match3Engine.Core.Ability.Interact;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Base of every piece that sits in a SlotForChip. A chip is the root of its own ability stack
    /// (ice, locks, bubbles...). It registers itself in the field, moves each frame toward the slot
    /// it was given (counting itself in SessionAssistant.gravity while it moves) and routes matches,
    /// explosions and input to the Do* handlers its subclasses override.
    /// </summary>
    public class Chip : AbilityRoot
    {
        public enum PowerupType
        {
            None,
            Bomb,
            Rainbow
        }

        public enum BonusType
        {
            None,
            Bonus
        }

        /// <summary>
        /// Values of chipType.
        /// </summary>
        public static class ChipType
        {
            public const string Berry = "Berry";
            public const string Empty = "Empty";
            public const string Juice = "Juice";
            public const string Lizard = "Lizard";
            public const string Nut = "Nut";
        }

        public const string BERRY_CHIP_TYPE = ChipType.Berry;

        private const float StartVelocity = 2f;
        private const float Acceleration = 30f;
        private const float MaxVelocity = 12f;

        public int id;
        /// <summary>
        /// Kind of chip (ChipType); simple coloured chips are "Berry".
        /// </summary>
        public string chipType = string.Empty;
        public PowerupType powerup = PowerupType.None;
        public BonusType bonus = BonusType.None;

        [HideInInspector] public SlotForChip parentSlot;
        [HideInInspector] public SlotForChip prevSlot;

        [HideInInspector] public bool matching;
        [HideInInspector] public bool destroing;
        [HideInInspector] public bool move;
        [HideInInspector] public bool swappingState;
        [HideInInspector] public bool swappingAnim;
        [HideInInspector] public bool collapseToPowerup;
        [HideInInspector] public int movementID;

        /// <summary>
        /// A friable chip reacts to matches next to it.
        /// </summary>
        public bool friable;
        /// <summary>
        /// Whether explosions nearby punch the chip's art.
        /// </summary>
        public bool explosionStressEnable = true;
        [SerializeField] private int potencial = 1;

        public Vector3 defScale;
        public Animation animController;
        public Animation childAnimController;
        public ChipAnimations animations;
        public GameObject artRoot;
        public Core.ArtRootComponent artRootComponent;

        /// <summary>
        /// Once-per-move guard for isOnce explosions, as in Ability.
        /// </summary>
        protected int lastMovesCount = 100000;

        private float _velocity;
        private bool _animating;
        private int _layer;
        private Coroutine _flashing;

        public bool Focused { get; private set; }

        public bool IsDestroing
        {
            get { return destroing; }
        }

        public override int X
        {
            get { return parentSlot ? parentSlot.slot.x : -1; }
        }

        public override int Y
        {
            get { return parentSlot ? parentSlot.slot.y : -1; }
        }

        protected virtual void Awake()
        {
            if (defScale == Vector3.zero)
            {
                defScale = transform.localScale;
            }

            if (FieldAssistant.main)
                FieldAssistant.main.allChips.Add(this);
            ChipSet.OnCreate(this);
        }

        protected virtual void OnDestroy()
        {
            destroing = true;
            Animating(false);

            if (move)
            {
                move = false;
                if (SessionAssistant.main)
                    SessionAssistant.main.gravity--;
            }

            if (FieldAssistant.main)
                FieldAssistant.main.allChips.Remove(this);
            SessionAssistant.OnEventCountWasChanged -= StopFlashing;
            ChipSet.OnDestroy(this);
        }

        /// <summary>
        /// Moves the chip toward the centre of its slot, accelerating like a fall. While it moves it
        /// holds one count of SessionAssistant.gravity; on arrival it releases it, takes a new
        /// movement id (the last chip to land is where a powerup is made) and plays its landing.
        /// A chip that is being swapped is moved by the swap instead, one on its way out (a flying
        /// swap rocket) by its own routine, and nothing moves while the session is not playing.
        /// </summary>
        protected virtual void Update()
        {
            // A paused session (or a shuffle, which tweens the chips itself) holds every chip.
            if (!SessionAssistant.main || !SessionAssistant.main.isPlaying)
                return;

            if (!parentSlot || swappingAnim || destroing)
            {
                if (move)
                    EndMove(false);
                return;
            }

            if (transform.localPosition == Vector3.zero)
            {
                if (move)
                    EndMove(true);
                return;
            }

            if (!move)
            {
                move = true;
                _velocity = StartVelocity;
                SessionAssistant.main.gravity++;
            }

            _velocity = Mathf.Min(_velocity + Acceleration * Time.deltaTime, MaxVelocity);
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, Vector3.zero, _velocity * Time.deltaTime);

            if (transform.localPosition == Vector3.zero)
                EndMove(true);
        }

        private void EndMove(bool landed)
        {
            move = false;
            _velocity = 0f;
            SessionAssistant.main.gravity--;

            if (landed)
            {
                movementID = SessionAssistant.main.GetMovementID();
                if (animations)
                    animations.PlayLandingAnimation(animController);
            }
        }

        /// <summary>
        /// Raises SessionAssistant.animate while value is true; only a change of value touches the
        /// counter, so repeated calls keep it balanced.
        /// </summary>
        protected void Animating(bool value)
        {
            if (_animating == value)
                return;

            _animating = value;
            if (!SessionAssistant.main)
                return;

            if (value)
                SessionAssistant.main.animate++;
            else
                SessionAssistant.main.animate--;
        }

        /// <summary>
        /// Takes the chip out of its slot; the chip object itself stays.
        /// </summary>
        public void ParentRemove()
        {
            if (parentSlot && parentSlot.chip == this)
            {
                parentSlot.SetChip(null);
            }
            else if (parentSlot)
            {
                prevSlot = parentSlot;
            }

            parentSlot = null;
        }

        /// <summary>
        /// Removes the chip from the board at once, with no match, collect or effect (a chip being
        /// replaced by another).
        /// </summary>
        public virtual void HideChip()
        {
            destroing = true;
            ParentRemove();
            Destroy(gameObject);
        }

        /// <summary>
        /// Destroys the chip as a match would; notify sends the jelly event for its slot.
        /// </summary>
        public virtual void DestroyChip(bool notify = true)
        {
            if (destroing)
                return;

            destroing = true;
            Slot targetSlot = parentSlot ? parentSlot.slot : null;
            if (notify && targetSlot != null)
                EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(targetSlot));

            if (animations)
                animations.PlayDestroyAnimation(animController);

            ParentRemove();
            Destroy(gameObject);
        }

        /// <summary>
        /// The chip itself, for code that asks any board piece for its chip.
        /// </summary>
        public Chip GetChip()
        {
            return this;
        }

        public bool IsMatcheble()
        {
            if (!parentSlot || destroing || matching || collapseToPowerup || move || swappingAnim)
                return false;

            // An empty chip only holds a cell; it never matches.
            return !LockMatch && id >= 0 && chipType != ChipType.Empty;
        }

        public int GetPotencial()
        {
            return potencial;
        }

        /// <summary>
        /// Plays the hint animation over and over until the board changes (next event) or
        /// StopFlashing is called. order staggers chips of one hint by 0.1 s each.
        /// </summary>
        public void Flashing(int order)
        {
            StopFlashing();
            SessionAssistant.OnEventCountWasChanged += StopFlashing;
            _flashing = StartCoroutine(FlashingRoutine(order));
        }

        private IEnumerator FlashingRoutine(int order)
        {
            yield return new WaitForSeconds(0.1f * order);
            while (true)
            {
                float length = 1f;
                if (animations && animations.PlayHintAnimation(animController) && animations.HintAnimation)
                    length = Mathf.Max(animations.HintAnimation.length, 0.1f);
                yield return new WaitForSeconds(length);
            }
        }

        public void StopFlashing()
        {
            SessionAssistant.OnEventCountWasChanged -= StopFlashing;
            if (_flashing == null)
                return;

            StopCoroutine(_flashing);
            _flashing = null;
            if (animations && !destroing)
                animations.PlayIdleAnimation(animController);
        }

        /// <summary>
        /// Knocks the chip's art along force and back, after delay (a delay below zero starts at
        /// once). The chip itself stays in its slot.
        /// </summary>
        public void Punch(Vector3 force, float delay)
        {
            if (artRoot)
                StartCoroutine(OffsetArtRoutine(force * 0.02f, Mathf.Max(0f, delay), 0.25f));
        }

        /// <summary>
        /// Pushes the chip's art away from an explosion along direction, by force, and back over
        /// duration. Returns the time the push takes, after which the explosion reaches the chip.
        /// </summary>
        public float PlayImpulse(Vector3 direction, float force, float duration)
        {
            if (artRoot)
                StartCoroutine(OffsetArtRoutine(direction * force * 0.1f, 0f, duration));
            return duration;
        }

        private IEnumerator OffsetArtRoutine(Vector3 offset, float delay, float duration)
        {
            if (delay > 0f)
                yield return new WaitForSeconds(delay);

            Transform art = artRoot.transform;
            Vector3 start = art.localPosition;
            float half = Mathf.Max(duration, 0.02f) * 0.5f;
            float time = 0f;
            while (time < half * 2f && art)
            {
                float t = time < half ? time / half : 2f - time / half;
                art.localPosition = start + offset * t;
                time += Time.deltaTime;
                yield return null;
            }

            if (art)
                art.localPosition = start;
        }

        #region AbilityRoot

        protected override int GetInstanceLayer()
        {
            return artRootComponent ? artRootComponent.GetOrderLayer() : _layer;
        }

        protected override void SetInstanceLayer(int layer)
        {
            _layer = layer;
            if (artRootComponent)
                artRootComponent.SetOrderLayer(layer);
        }

        /// <summary>
        /// A chip's root is the slot that holds it.
        /// </summary>
        public override AbilityRoot GetRoot()
        {
            return parentSlot ? parentSlot.slot : null;
        }

        public override void SetRoot(AbilityRoot root)
        {
            Slot slot = root as Slot;
            if (slot)
                slot.SetChip(this);
            else
                ParentRemove();
        }

        protected override bool DoMatch(MatchInfo info)
        {
            DestroyChip(info.notify);
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            DestroyChip(true);
            return true;
        }

        protected override bool DoMatchNear(int nearId)
        {
            return false;
        }

        protected override void DoFocused()
        {
            Focused = true;
        }

        protected override void DoUnfocused()
        {
            Focused = false;
        }

        protected override bool DoPressDown(IHandlerVisitor visitor)
        {
            return false;
        }

        protected override bool DoPressUp(IHandlerVisitor visitor)
        {
            return false;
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

        protected override bool DoMove(IHandlerVisitor visitor, Vector3 position)
        {
            return false;
        }

        #endregion
    }
}
