/*
 * A board chip that fills a bottle as items of its target color are collected and, once full,
 * drives in a straight line, exploding each slot it leaves and ending in a map explosion.
 * Initialize reads its settings from level cell data, picks sprites for its direction and color,
 * shows the bottle, hides the blade and waits for session start. On session start it registers a
 * TargetHiddenTask with collect-level logic. Task updates set BottleCount, which redraws the
 * liquid, and task completion leads to Activate. DestroyLine holds the session's animate and
 * matching counters for the whole run, then reports the collection, removes the task and destroys
 * the object.
 */
using System.Collections;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Explosions;
using Match3Engine.LawnmowerBuilder;
using Match3Engine.Memento;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine {
    public class Lawnmower : Chip {
        [SerializeField] LawnmowerBottle _bottle;
        [SerializeField] LawnmowerBlade _blade;
        [SerializeField] SpriteComponent _body;
        [SerializeField] LawnmowerResources _bodyResource;
        bool _activated;
        /// <summary>
        /// _targetColor is the color both for sprite lookup and for the task's collection target.
        /// </summary>
        int _bottleCount, _targetColor;
        float _moveSpeed;
        /// <summary>
        /// Number of collected items needed before Activate fires. It is also the denominator of
        /// the bottle fill.
        /// </summary>
        int _activateCount;
        MoveDirection _moveDirection;
        /// <summary>
        /// Indexes Constants.BombCrushEffects and feeds the explosion and impulse map builders.
        /// </summary>
        int _destroyExplosionRadius;

        TargetHiddenTask _activateTask;
        IExplosionInstruction _explosion;

        public int TargetColor {
            get {
                return _targetColor;
            }
        }

        public bool Activated {
            get {
                return _activated;
            }
        }

        public int BottleCount {
            get {
                return _bottleCount;
            }
            // Negative values are ignored. Any other value also refreshes the liquid fill, so 3 of
            // 5 shows 0.6 full.
            set {
                if(value >= 0) {
                    _bottleCount = value;
                    UpdateBottle();
                }
            }
        }

        protected override void Awake() {
            base.Awake();
            _activated = false;
            _bottleCount = 0;

            FieldAssistant.main.CacheItem(this);
        }

        protected override void OnDestroy() {
            FieldAssistant.main.RemoveCachedItem(this);
            // Unsubscribing here covers a chip destroyed before the session started, when
            // CreateTask never ran to remove itself.
            SessionAssistant.OnSessionStart -= CreateTask;

            if (_activateTask != null) {
                _activateTask.Dispose();
                _activateTask = null;
            }
        }

        public void Initialize(Match3Level.CellData cellData) {
            _targetColor = cellData.lawnmowerTargetColor;
            _activateCount = cellData.lawnmowerBottleCount;
            _moveSpeed = cellData.lawnmowerSpeed;
            _destroyExplosionRadius = cellData.destroyExplosionRadius;
            // The direction arrives from cell data as a number and is cast straight to
            // MoveDirection.
            _moveDirection = (MoveDirection)cellData.lawnmowerDirection;

            var bodySprite = _bodyResource.GetBody(_moveDirection, _targetColor);
            _body.SetSprite(bodySprite);
             _body.SetDirection(_moveDirection);

            var liquidSprite = _bodyResource.GetLiquid(_moveDirection, _targetColor);
            _bottle.GetLiquid().SetSprite(liquidSprite);
            _bottle.GetLiquid().SetDirection(_moveDirection);
            // BottleCount is still 0 here unless it was set after Awake, so the liquid starts
            // empty.
            _bottle.GetLiquid().SetFilled(BottleCount);
            // Only Up flips the liquid shader. SetDirection handles Right through the renderer's
            // flipX.
            _bottle.GetLiquid().SetFlip(_moveDirection == MoveDirection.Up);

            var glassSprite = _bodyResource.GetGlass(_moveDirection);
            _bottle.GetGlass().SetSprite(glassSprite);
            _bottle.GetGlass().SetDirection(_moveDirection);

            var bladeSprite = _bodyResource.GetBlade(_moveDirection);
            _blade.GetBlade().SetSprite(bladeSprite);
            _blade.GetBlade().SetDirection(_moveDirection);

            var bladeOverSprite = _bodyResource.GetBladeOver(_moveDirection);
            _blade.GetBladeOver().SetSprite(bladeOverSprite);
            _blade.GetBladeOver().SetDirection(_moveDirection);

            var rivetSprite = _bodyResource.GetRivet(_moveDirection, _targetColor);
            _blade.GetRivet().SetSprite(rivetSprite);
            _blade.GetRivet().SetDirection(_moveDirection);

            _bottle.Show();
            // The bottle shows while filling; the blade appears only when the line run starts.
            _blade.Hide();

            SessionAssistant.OnSessionStart += CreateTask;
        }

        public void Activate() {
            // Fires once the collected count reaches the target, for example 5 of 5. The
            // _activated flag stops a second run.
            if(_activateCount <= BottleCount && !_activated) {
                _activated = !_activated;
                destroing = _activated;
                StartCoroutine(DestroyLine());
            }
        }

        protected override bool DoClick(global::Core.InputModule.Handlers.IHandlerVisitor visitor) {
            visitor.OnClick(this);
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info) => true;

        void CreateTask() {
            // Removes itself first, so the task is created only once even if sessions restart.
            // Outside a CollectLevelLogic level no task is made.
            SessionAssistant.OnSessionStart -= CreateTask;
            CollectLevelLogic level = SessionAssistant.logic as CollectLevelLogic;
            if(level != null) {
                _activateTask = new TargetHiddenTask(_targetColor, _activateCount);
                _activateTask.target = gameObject.GetComponent<Transform>();
                _activateTask.OnUpdate += OnTaskUpdate;
                _activateTask.OnComplete += OnTaskComplete;
                level.AddTask(_activateTask);
            }
        }

        void UpdateBottle() {
            // Floating-point division gives a fill ratio from 0 to 1 rather than a truncated
            // integer.
            _bottle.GetLiquid().SetFilled((float)BottleCount / (float)_activateCount);
        }

        void OnTaskComplete(CollectingTask controlTask) {
            // Activate is deferred through InvokeHelper. It still checks the count and _activated
            // itself.
            InvokeHelper.Invoke(Activate, 0.2f, false);
        }

        void OnTaskUpdate(CollectingTask controlTask) {
            BottleCount = controlTask.Collected;
        }

        IEnumerator DestroyLine() {
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;
            SessionAssistant.EventCount++;

            _bottle.Hide();
            _blade.Show();

            AudioAssistant.Shot("Fruit_Rocket_Fly");

            // The swap from bottle to blade stays visible for 0.1 seconds before the mower starts
            // moving.
            yield return new WaitForSeconds(0.1f);

            // Moves the art to the Particles layer so it draws over other board items while
            // driving.
            artRootComponent.SetOrderLayer(1);
            artRootComponent.SetLayer("Particles");
            Slot currentSlot = parentSlot.slot;
            var targetSlot = GetNextSlot(currentSlot, _moveDirection);
            var count = 0;
            // Stops at the board edge, at a slot with BlockAbility, or at a block or obstacle.
            // Each pass explodes the slot being left, starting with the mower's own, then moves.
            // For example, three open slots before a wall give count 3, with currentSlot on the
            // last open slot.
            while (targetSlot && !targetSlot.GetAbility<Abilities.BlockAbility>() && !targetSlot.GetBlock() && !targetSlot.GetObstacle()) {
                currentSlot.ProcessExplode(new ExplosionInfo(Explosion.Fire, true));
                yield return MoveTo(targetSlot.transform.position);
                currentSlot = targetSlot;
                targetSlot = GetNextSlot(targetSlot, _moveDirection);
                count++;
            }

            ObjectPool.PoolManager pool = SessionAssistant.main.Pool;
            // Plays the crush effect for this radius at the final position, taken from the session
            // pool.
            string effectName = Constants.BombCrushEffects[_destroyExplosionRadius];
            AutoPushParticleEffect.Memento memento = new AutoPushParticleEffect.Memento();
            memento.position = transform.position;
            memento.rotation = Quaternion.identity;
            pool.Pop(effectName, memento);

            _explosion = new MapExplosionInstruction(
                Constants.GetExplosionMap(_destroyExplosionRadius, _moveDirection, count),
                Constants.GetImpulseMap(_destroyExplosionRadius),
                _destroyExplosionRadius,
                new ExplosionInfo(Explosion.Fire));

            // parentSlot is still the starting slot, because only the transform moved. Its chip is
            // cleared only for short runs. For example, with radius 1, count 3 clears it but count
            // 4 does not.
            if (count - 2 <= _destroyExplosionRadius) {
                parentSlot.slot.SetChip(null);
            }
            // The explosion is centred on the last slot reached, not on the start.
            yield return _explosion.Do(currentSlot);

            CollectLawnmower();
            RemoveTask();

            // Released before Destroy so the session counters stay balanced with the increments at
            // the top.
            SessionAssistant.main.matching--;
            SessionAssistant.main.animate--;

            AudioAssistant.Shot("swap_rocket_smash");

            Destroy(gameObject);
            yield return null;
        }

        private void RemoveTask() {
            var level = SessionAssistant.logic as CollectLevelLogic;
            if(level != null) {
                level.RemoveTask(_activateTask);
            }
        }

        /// <summary>
        /// Moves at _moveSpeed units per second from cell data. MoveTowards lands exactly on the
        /// target, which ends the loop.
        /// </summary>
        private IEnumerator MoveTo(Vector3 position) {
            while(transform.position != position) {
                transform.position = Vector3.MoveTowards(transform.position, position, _moveSpeed * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// An unknown direction returns null, which ends the line loop before the first step.
        /// </summary>
        private Slot GetNextSlot(Slot currSlot, MoveDirection dir) {
            switch (dir) {
                case MoveDirection.Up:
                    return currSlot.topSlot;
                case MoveDirection.Down:
                    return currSlot.bottomSlot;
                case MoveDirection.Left:
                    return currSlot.leftSlot;
                case MoveDirection.Right:
                    return currSlot.rightSlot;
            }
            return null;
        }

        void CollectLawnmower() {
            LevelLogic level = SessionAssistant.logic;
            // Reports the mower to level logic as a collected item, with an effect spawned at its
            // current position.
            level.Collect(new CollectItemData() { id = 29, item = transform, bornPos = transform.position, prefabName = "EnergyCollectEffect" });
        }
    }
}
