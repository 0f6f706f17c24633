/*
 * Runs a bottle chip that fills with liquid as the player collects one target color at a time.
 * Initialize parses the color sequence from level data and loads per-color sprites. It also wires
 * the LiquidBottle events and subscribes CreateTask to session start. Each color gets a
 * TargetHiddenTask whose progress is fed into the bottle through OnTaskUpdate. When the bottle
 * fills, it reports a collected item and drains. OnEmptied then moves to the next color with a
 * fresh task, or removes the chip once every color has been used.
 */
using Match3Engine.Builder.Resource;
using Match3Engine.Core.Ability;
using System;
using static Match3Engine.Core.Ability.Interact;
using System.Linq;
using UnityEngine;
using Core.InputModule.Handlers;
using Match3Engine.Core.EventSystem;

namespace Match3Engine
{
    public class ColorBottle : Chip, ILiquidBottle
    {
        /// <summary>
        /// Holds all fill state; every capacity and progress property below delegates to it, and
        /// Awake falls back to GetComponent when it is not assigned in the inspector.
        /// </summary>
        [SerializeField]
        private LiquidBottle bottleImpl;
        /// <summary>
        /// Color ids in the order they are served; Initialize overwrites this from level data, and
        /// it indexes the four sprite arrays below.
        /// </summary>
        [SerializeField]
        public int[] colorEnumeration;
        [SerializeField]
        public SpriteRenderer luquidRenderer;
        [SerializeField]
        public SpriteRenderer luquidTopRenderer;
        [SerializeField]
        public AnimationCurve luquidScaleCurve;
        [SerializeField]
        public SpriteRenderer labelChip;
        /// <summary>
        /// Parallel to colorEnumeration: entry n holds the sprite for colorEnumeration[n].
        /// </summary>
        private Sprite[] _liquidEnumeration;
        private Sprite[] _liquidTopEnumeration;
        private Sprite[] _liquidTopBottleEnumeration;
        private Sprite[] _liquidLabelBottleEnumeration;

        /// <summary>
        /// Stays -1 until Initialize sets it to 0; OnEmptied advances it, and the chip is destroyed
        /// once it reaches colorEnumeration.Length.
        /// </summary>
        private int _targetColorIndex;
        /// <summary>
        /// Shader float that receives the 0..1 fill fraction in SetFilled.
        /// </summary>
        private readonly string _filledParamName = "_Filled";
        /// <summary>
        /// Task for the current color only; it is removed and replaced on every color change and on
        /// disable.
        /// </summary>
        private TargetHiddenTask _activateTask;

        #region GETTERS/SETTERS
        public float ReservedCapacity
        {
            get { return bottleImpl.ReservedCapacity; }
        }

        public float FillingProgress
        {
            get { return bottleImpl.FillingProgress; }
        }

        public float FillingProgressLimit
        {
            get { return bottleImpl.FillingProgressLimit; }
        }

        public float Capacity
        {
            get { return bottleImpl.Capacity; }
            set { bottleImpl.Capacity = value; }
        }

        public bool Filled
        {
            get { return bottleImpl.Filled; }
        }

        public bool Emptied
        {
            get { return bottleImpl.Emptied; }
        }

        public bool FullReserve
        {
            get { return bottleImpl.FullReserve; }
        }

        public bool EmptyReserve
        {
            get { return bottleImpl.EmptyReserve; }
        }

        public float ProccesSpeed
        {
            get { return bottleImpl.ProccesSpeed; }
            set { bottleImpl.ProccesSpeed = value; }
        }

        /// <summary>
        /// -1 means no color is assigned, so CreateTask adds nothing and ItSameColor matches
        /// nothing.
        /// </summary>
        public int TargetColor { get; private set; }
        #endregion

        protected override void Awake()
        {
            base.Awake();

            if (bottleImpl == null)
            {
                bottleImpl = GetComponent<LiquidBottle>();
            }
            // With no color yet, the OnEnable that follows Awake cannot create a task; the first
            // real task comes from the session-start subscription added in Initialize.
            _targetColorIndex = -1;
            TargetColor = -1;
            FieldAssistant.main.CacheItem(this);
        }

        void OnEnable()
        {
            if (_activateTask == null)
            {
                CreateTask();
            }
        }

        /// <summary>
        /// Dropping the reference lets the next OnEnable build a new task instead of reusing one
        /// that was removed from the level logic.
        /// </summary>
        void OnDisable()
        {
            RemoveTask();
            _activateTask = null;

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            FieldAssistant.main.RemoveCachedItem(this);
            // OnSessionStart is a static event, so without this the destroyed chip would still
            // receive CreateTask calls.
            SessionAssistant.OnSessionStart -= CreateTask;
            if (_activateTask != null)
            {
                _activateTask.Dispose();
                _activateTask = null;
            }
        }

        public void Initialize(Match3Level.CellData data)
        {
            // For example "2,5" becomes [2, 5]; int.Parse throws on an empty or non-numeric entry.
            colorEnumeration = data.bottleTargetColors.Split(',').Select(int.Parse).ToArray();
            Capacity = data.bottleCapacity;

            _targetColorIndex = 0;
            bottleImpl.ProccesSpeed = 5.0f;

            var resource = ResourceManager.GetResource<ColorBottleResource>("Match3/ColorBottleResource");
            _liquidEnumeration = new Sprite[colorEnumeration.Length];
            _liquidTopEnumeration = new Sprite[colorEnumeration.Length];
            _liquidTopBottleEnumeration = new Sprite[colorEnumeration.Length];
            _liquidLabelBottleEnumeration = new Sprite[colorEnumeration.Length];
            for (int n = 0; n < colorEnumeration.Length; ++n)
            {
                _liquidEnumeration[n] = resource.GetLiquid(colorEnumeration[n]);
                _liquidTopEnumeration[n] = resource.GetLiquidTop(colorEnumeration[n]);
                _liquidTopBottleEnumeration[n] = resource.GetBottleTop(colorEnumeration[n]);
                _liquidLabelBottleEnumeration[n] = resource.GetLabel(colorEnumeration[n]);
            }
            // Shows the first color with an empty liquid level before any progress arrives.
            SetLiquidSkin(_targetColorIndex);

            SetFilled(0);

            bottleImpl.OnFilled += OnFilled;
            bottleImpl.OnProccessingStart += OnProccesingStart;
            bottleImpl.OnProccessingFinish += OnProccesingFinish;
            bottleImpl.OnProccesing += OnProccesing;
            bottleImpl.OnEmptied += OnEmptied;

            // Creates the first color's task when the session starts.
            SessionAssistant.OnSessionStart += CreateTask;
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

        /// <summary>
        /// Adds a task only under CollectLevelLogic and only once a color is set; the task's goal
        /// is Capacity truncated to an int, so a capacity of 10.7 asks for 10.
        /// </summary>
        void CreateTask()
        {
            var levelLogic = SessionAssistant.logic as CollectLevelLogic;
            if (levelLogic != null && TargetColor >= 0)
            {
                _activateTask = new TargetHiddenTask(TargetColor, (int)Capacity);
                _activateTask.target = gameObject.GetComponent<Transform>();
                _activateTask.OnUpdate += OnTaskUpdate;
                levelLogic.AddTask(_activateTask);
            }
        }

        void OnTaskUpdate(CollectingTask controlTask)
        {
            // Passes the gap between the collected count and FillingProgressLimit; for example,
            // Collected 7 and a limit of 4 call FillIn(3).
            FillIn(controlTask.Collected - FillingProgressLimit);
        }

        public void ReserveCapacity(float amount)
        {
            bottleImpl.ReserveCapacity(amount);
        }

        public void FillIn(float amount)
        {
            bottleImpl.FillIn(amount);
        }

        public bool ItSameColor(int checkColor)
        {
            // The -1 check means an unassigned bottle never matches, not even when checkColor is
            // -1.
            return TargetColor != -1 && TargetColor == checkColor;
        }

        public int GetColorCounts()
        {
            return colorEnumeration.Length;
        }

        private void OnFilled(LiquidBottle bottle)
        {
            // Drains at 15 instead of the normal 5; OnEmptied sets the speed back to 5 for the
            // next color.
            bottle.ProccesSpeed = 15.0f;

            // A negative amount of one full capacity empties the bottle, and that eventually
            // raises OnEmptied.
            FillIn(-Capacity);
            var _collectLevelLogic = SessionAssistant.logic;
            var param = new CollectItemData
            {
                id = 39,
                item = transform,
                bornPos = transform.position,
                prefabName = "EnergyCollectEffect",
            };
            _collectLevelLogic.Collect(param);
        }

        private void OnProccesingStart(LiquidBottle bottle)
        {
            // Paired with the decrement in OnProccesingFinish, so the session's processing count
            // includes this bottle while it is animating.
            SessionAssistant.main.processing++;
        }

        private void OnProccesingFinish(LiquidBottle bottle)
        {
            SessionAssistant.main.processing--;
        }

        private void OnProccesing(LiquidBottle bottle)
        {
            // Converts progress to the 0..1 fraction SetFilled expects; for example, progress 3 of
            // capacity 10 gives 0.3.
            SetFilled(bottle.FillingProgress / bottle.Capacity);
        }

        void RemoveTask()
        {
            var levelLogic = SessionAssistant.logic as CollectLevelLogic;
            if (levelLogic != null)
            {
                levelLogic.RemoveTask(_activateTask);
            }
        }

        private void OnEmptied(LiquidBottle bottle)
        {
            // With colors [2, 5], the first emptying moves the index to 1 and switches to color 5.
            // The second moves it to 2, which is past the end, so the chip is removed.
            if (++_targetColorIndex < colorEnumeration.Length)
            {
                bottle.ProccesSpeed = 5.0f;

                SetLiquidSkin(_targetColorIndex);

                // Passes the negative of the current reservation to cancel whatever was reserved
                // for the previous color.
                ReserveCapacity(-ReservedCapacity);

                // Unhooked before removal so the old task no longer drives the fill once the new
                // one exists.
                _activateTask.OnUpdate -= OnTaskUpdate;
                RemoveTask();
                CreateTask();
                return;
            }
            else
            {
                // The slot is read before ParentRemove so the destroy handlers receive the slot
                // the bottle occupied.
                var sl = parentSlot.slot;
                _activateTask.OnUpdate -= OnTaskUpdate;
                RemoveTask();

                ParentRemove();
                EventManager.Notify<IColorBottleDestroyHandler>(
                    (n) => { n.OnBottleDestroy(sl); }
                );
                Destroy(gameObject);
            }
        }

        private void SetFilled(float value)
        {
            luquidRenderer.material.SetFloat(_filledParamName, value);

            // startY is the liquid sprite's bottom edge in local space, and endY moves up by the
            // scaled sprite height times value. For example, y 0, height 2, scale 1 and value 0.5
            // give startY -1 and endY 0.
            float startY = luquidRenderer.transform.localPosition.y - luquidRenderer.sprite.bounds.extents.y * luquidRenderer.transform.localScale.y;
            float endY = startY + luquidRenderer.sprite.bounds.size.y * luquidRenderer.transform.localScale.y * value;
            luquidTopRenderer.transform.localPosition = new Vector3(luquidTopRenderer.transform.localPosition.x, endY, luquidTopRenderer.transform.localPosition.z);
            // The surface sprite's size follows the curve at the same fill fraction.
            luquidTopRenderer.transform.localScale = Vector3.one * luquidScaleCurve.Evaluate(value);
        }

        private void SetLiquidSkin(int index)
        {
            // The index must lie within colorEnumeration; TargetColor changes here together with
            // the sprites.
            TargetColor = colorEnumeration[index];
            luquidRenderer.sprite = _liquidEnumeration[index];
            luquidTopRenderer.sprite = _liquidTopEnumeration[index];
            labelChip.sprite = _liquidLabelBottleEnumeration[index];
        }
    }
}
