/*
 * A block that, once enough items of its target colour are collected, clears the line it sits on
 * in both directions. Initialize turns off gravity on its slot and waits for the session start. At
 * that point, on a collect level only, it registers a hidden collect task; task updates set Bottle
 * and task completion calls Activate. Activate starts two sweeps, one in each direction of the
 * chosen axis. Each sweep explodes chips slot by slot until it reaches the field edge, a block or
 * an obstacle. When both sweeps finish, the task is removed and the drill destroys itself.
 * Destroying it restores gravity and releases the subscription and the task.
 */
using System.Collections;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.Explosions;
using UnityEngine;

namespace Match3Engine
{
    public class BidirectionalDrill : Block
    {
        /// <summary>
        /// Colour and count that the collect task needs before the drill fires.
        /// </summary>
        public int targetColor;
        public int activateCount;
        /// <summary>
        /// Sets the axis of the sweep; the opposite direction is swept too.
        /// </summary>
        public MoveDirection viewDirection;
        
        public float speed = 10f;

        private bool _activated;
        private int _bottleCount;
        private TargetHiddenTask _activateTask;
        private MoveDirection _directDirection;
        private MoveDirection _reverseDirection;
        /// <summary>
        /// Counts finished sweeps; DestroyLine waits until it reaches 2.
        /// </summary>
        private int _moveDoneCount;

        public int Bottle
        {
            get => _bottleCount;
            set
            {
                // Negative values are ignored and the old count is kept.
                if (0 <= value)
                {
                    _bottleCount = value;
                    UpdateBottle();
                }
            }
        }


        private void Awake()
        {
            _activated = false;
            _moveDoneCount = 0;
            _bottleCount = 0;
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            // Gives gravity back to the slot that Initialize made static.
            slot.gravity = true;
            FieldAssistant.main.RemoveCachedItem(this);
            // Unsubscribes in case the session never started and CreateTask never removed itself.
            SessionAssistant.OnSessionStart -= CreateTask;
            
            if (_activateTask != null)
            {
                _activateTask.Dispose();
                _activateTask = null;
            }                       
        }

        public override void Initialize()
        {
            slot.gravity = false;
            // eventCountBorn is set from the session event counter at the moment of placement.
            eventCountBorn = SessionAssistant.EventCount;
            SetMoveDirection();
            SessionAssistant.OnSessionStart += CreateTask;
        }

        private void CreateTask()
        {
            // Unsubscribes first, so the task is created only once even if the session starts
            // again.
            SessionAssistant.OnSessionStart -= CreateTask;

            // On any logic other than CollectLevelLogic no task is created, so the drill can never
            // activate.
            if (SessionAssistant.logic is CollectLevelLogic logic)
            {
                _activateTask = new TargetHiddenTask(targetColor, activateCount);                
                _activateTask.target = this.gameObject.GetComponent<Transform>();
                _activateTask.OnUpdate += OnTaskUpdate;
                _activateTask.OnComplete += OnTaskComplete;
                logic.AddTask(_activateTask);
            }
        }

        public void Activate()
        {
            // Fires only once the count is reached, and only once: _activated flips to true here.
            if (activateCount <= Bottle && !_activated)
            {
                _activated = !_activated;
                Debug.Log("Activate!");
                StartCoroutine(DestroyLine());
            }
        }

        /// <summary>
        /// Empty override, so the base crush behaviour does not run for this block.
        /// </summary>
        public override void TryCrush()
        {
            
        }

        private void UpdateBottle()
        {
            Debug.LogFormat("UpdateBottle {0}", _bottleCount);
        }

        private void OnTaskComplete(CollectingTask controlTask)
        {
            Activate();
        }

        private void OnTaskUpdate(CollectingTask controlTask)
        {
            Bottle = controlTask.Collected;
        }

        private IEnumerator DestroyLine()
        {
            // Raises the animate counter for the whole double sweep and lowers it after the drill
            // is destroyed.
            SessionAssistant.main.animate++;

            StartCoroutine(DirectionDestroy(_directDirection));
            StartCoroutine(DirectionDestroy(_reverseDirection));

            // Both sweeps run at the same time; this waits until each has incremented
            // _moveDoneCount.
            yield return Utils.WaitFor(() => 2 <= _moveDoneCount);
            RemoveTask();            
            Destroy(gameObject);
            
            SessionAssistant.main.animate--;
            yield return null;
        }

        private IEnumerator DirectionDestroy(MoveDirection direction)
        {
            var targetSlot = GetNextSlot(slot, direction);
            // Stops at a missing slot (the field edge), at any block or at any obstacle; the slot
            // holding the stopper is not hit.
            while(targetSlot && !targetSlot.GetBlock() && !targetSlot.GetObstacle())
            {
                // One slot every 0.1 s: a drill three free slots from the edge finishes that side
                // after about 0.3 s.
                yield return new WaitForSeconds(0.1f);
                var targetChip = targetSlot.GetChip();
                if (targetChip)
                {
                    // Each chip on the path gets a Fire explosion, so chips react through their
                    // own DoExplode.
                    targetChip.OnExplode(new ExplosionInfo(Match3Engine.Core.Ability.Interact.Explosion.Fire));
                }                
                targetSlot = GetNextSlot(targetSlot, direction);
            }

            _moveDoneCount++;
            yield return null;
        }

        private void RemoveTask()
        {
            if(SessionAssistant.logic is CollectLevelLogic collectLevelLogic)
            {
                collectLevelLogic.RemoveTask(_activateTask);
            }
        }

        private Slot GetNextSlot(Slot currSlot, MoveDirection dir)
        {
            // Any direction other than the four handled here yields null, which ends the sweep at
            // once.
            Slot nextSlot = null;
            switch(dir)
            {
                case MoveDirection.Up    :
                    nextSlot = currSlot.topSlot;
                break;
                case MoveDirection.Down  :
                    nextSlot = currSlot.bottomSlot;
                break;
                case MoveDirection.Left  :
                    nextSlot = currSlot.leftSlot;
                break;
                case MoveDirection.Right :
                    nextSlot = currSlot.rightSlot;
                break;
            }

            return nextSlot;
        }

        private Vector3 GetMoveDirectionVector(MoveDirection dir)
        {
            return dir switch
            {
                MoveDirection.Up => Vector3.up,
                MoveDirection.Down => Vector3.down,
                MoveDirection.Left => Vector3.left,
                MoveDirection.Right => Vector3.right,
                _ => Vector3.zero
            };
        }

        /// <summary>
        /// Any viewDirection other than Up, Down, Left or Right throws, so placement fails early.
        /// </summary>
        void SetMoveDirection()
        {     
            switch(viewDirection)
            {
                case MoveDirection.Up:
                    _directDirection = MoveDirection.Up;
                    _reverseDirection = MoveDirection.Down;
                break;
                case MoveDirection.Down:
                    _directDirection = MoveDirection.Down;
                    _reverseDirection = MoveDirection.Up;
                break;
                case MoveDirection.Left:
                    _directDirection = MoveDirection.Left;
                    _reverseDirection = MoveDirection.Right;
                break;
                case MoveDirection.Right:
                    _directDirection = MoveDirection.Right;
                    _reverseDirection = MoveDirection.Left;
                break;
                default:
                    throw new System.InvalidOperationException();
            }
        }        
    }
}
