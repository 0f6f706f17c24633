/*
 * Grows honey across the board after each spent move unless honey was destroyed during that move.
 * Initialize subscribes SpawnHoney to the moves counter and registers the object for honey events,
 * which count destroyed honey and flag nearby destruction. SpawnHoney starts MainRoutine when the
 * count does not rise. MainRoutine waits for the board to settle, then gathers eligible straight
 * neighbours of every cached honey and places a new HoneyAbility on one picked at random. When the
 * level has yogurt, it also raises the need of collecting task 16.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;
using Match3Engine.Abilities;
using Match3Engine.Abilities.Extension;
using Match3Engine.Core.EventSystem;



namespace Match3Engine
{
    public class HoneyMiniLogic : LevelMiniLogic, Match3Engine.Core.EventSystem.IHoneyEventHandler
    {
        private bool _plague;
        /// <summary>
        /// Counts honey destroyed since the last spawn pass; any positive value makes MainRoutine
        /// skip spawning once, and the routine resets it to zero.
        /// </summary>
        private int _honeyDestoyed = 0;
        private readonly List<Slot> _avalableHoneyMoveSlots = new List<Slot>();
        private CollectLevelLogic _collectLogic;
        private List<MonoBehaviour> _cachedHoneyList;
        Coroutine mainRoutine;
        /// <summary>
        /// Moves count at the end of the last spawn pass, or a higher value seen in SpawnHoney;
        /// events compare against it to tell whether a move has been spent.
        /// </summary>
        int lastMove;
        bool isDestroyedSomeone;
        /// <summary>
        /// Slots already chosen by a running pass, so overlapping passes cannot pick the same slot
        /// while it waits for a chip.
        /// </summary>
        List<Slot> targetSlots;

        public HoneyMiniLogic() { }
        
        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            EventManager.AddHandler(this);

            SessionAssistant.OnMovesCountWasChanged += SpawnHoney;
            lastMove = SessionAssistant.MovesCount;
            targetSlots = new List<Slot>();

            _complete = true;
            _honeyDestoyed = 0;

            if (FieldAssistant.main.HasCachedItems(typeof(HoneyAbility)))
            {
                _cachedHoneyList = FieldAssistant.main.GetCachedItems(typeof(HoneyAbility));
                // Plague mode needs both cached honey and a positive yogurt count; the task's
                // starting need equals the number of cached honey items.
                _plague = fd.yogurt != null && 0 < fd.yogurt.count;

                if (_plague)
                {
                    _collectLogic = SessionAssistant.logic as CollectLevelLogic;
                    if (_collectLogic != null)
                    {
                        _collectLogic.AddTask(new PanelCollectingTask(16, _cachedHoneyList.Count));
                    }  
                }                
            }
        }
        
        public override void ResetAll()
        {
            base.ResetAll();
            _honeyDestoyed = 0;
            EventManager.RemoveHandler(this);
            SessionAssistant.OnMovesCountWasChanged -= SpawnHoney;
        }

        public void OnHoneyDestroy(HoneyAbility target, Core.Ability.Interact.Explosion type)
        {
            // Counts only after the moves count has dropped below lastMove, i.e. during the
            // resolution of a spent move. For example, with lastMove 20 and 19 moves left, a
            // destroyed honey sets the counter to 1 and blocks the next spawn.
            if(SessionAssistant.MovesCount < lastMove)
            {
                _honeyDestoyed++;
            }
        }

        public void OnDestroyNearHoney(int id)
        {
            if (id == 6)
            {
                isDestroyedSomeone = true;
            }
        }
        
        protected override IEnumerator MainRoutine()
        {
            // The processing counter stays raised for the whole pass and is lowered only at the
            // end.
            SessionAssistant.main.processing++;
            yield return Utils.WaitFor(IsNoCollapsing, 0.3f);

            if (_honeyDestoyed <= 0)
            {
                _avalableHoneyMoveSlots.Clear();
                AudioAssistant.Shot("Yogurt_Appear");

                // Every element of the cached list is cast to HoneyAbility here.
                foreach (HoneyAbility honey in _cachedHoneyList)
                {
                    if (isDestroyedSomeone)
                        break;

                    foreach (Side side in Utils.straightSides)
                    {
                        Slot I;
                        I = FieldAssistant.main.GetSlot(honey.X, honey.Y);
                        // A neighbour qualifies only if it has no honey, no transporter and a chip
                        // that is not one of the listed special types.
                        if (I[side] != null && I[side].GetAbility<HoneyAbility>() == null &&
                            I[side].GetChip() != null && I[side].GetChip().GetAbility<SoapBubbleAbility>() == null &&
                            !(I[side].GetChip() is ColorBottle) && !(I[side].GetChip() is Panther) &&
                            !(I[side].GetChip() is Kangaroo) && !(I[side].GetChip() is RiddleBox) && !(I[side].GetChip() is Lawnmower)
                            && !(I[side].GetChip() is HiddenAnimalBlockChip) && !(I[side].GetChip() is StatueChip) && !(I[side].GetChip() is WaterNomadChip) 
                            && !(I[side].GetChip() is FireworkBox) && !(I[side].GetChip() is ChipShooter) && !(I[side].GetChip() is SoapBubblesBottle)
                            && !(I[side].GetChip() is ToyBox) && !(I[side].GetChip() is WaterNomadChip) && !(I[side].GetChip() is ColoredItem)
                            && !(I[side].GetChip() is PlateFruits) && !(I[side].GetChip() is AutoFeeder) && !(I[side].GetChip() is ExplodingBox)
                            && I[side].GetTransporter() == null)
                        {
                            // A slot adjacent to two honeys can be added twice, which doubles its
                            // chance of being picked.
                            if (I[side].waitChip || I[side].GetChip().chipType == Chip.ChipType.Lizard || targetSlots.Contains(I[side]))
                                continue;

                            if (I[side].GetChip().collapseToPowerup || I[side].GetChip().matching)
                            {
                                isDestroyedSomeone = true;
                                // This break leaves only the side loop; the check at the top of
                                // the honey loop then ends the outer loop.
                                break;
                            }

                            _avalableHoneyMoveSlots.Add(I[side]);
                        }
                    }
                }

                if (!isDestroyedSomeone && 0 < _avalableHoneyMoveSlots.Count)
                {
                    Slot destSlot = _avalableHoneyMoveSlots[Random.Range(0, _avalableHoneyMoveSlots.Count)];
                    targetSlots.Add(destSlot);
                    // Swaps stay locked until the slot holds a chip that is not being destroyed,
                    // so the honey lands on a settled chip.
                    destSlot.LockSwap = true;


                    yield return Utils.WaitFor(() => destSlot.GetChip() == null || !destSlot.GetChip().IsDestroing, 0);
                    
                    yield return Utils.WaitFor(() => destSlot.GetChip() != null, 0.1f);

                    destSlot.LockSwap = false;

                    HoneyAbility ha = ContentAssistant.main.GetItem<HoneyAbility>("HoneyAbility");
                    ha.Initialize();
                    destSlot.AddAbility<HoneyAbility>(ha, true);

                    // Neighbour honey state is refreshed right after the ability is attached.
                    destSlot.UpdateNearHoney();

                    if (_plague)
                    {
                        _collectLogic = SessionAssistant.logic as CollectLevelLogic;
                        if (_collectLogic != null)
                        {
                            CollectingTask task = _collectLogic.GetTask(16);
                            if (task != null)
                            {
                                task.Need += 1;
                            }
                        }

                    }

                    targetSlots.Remove(destSlot);

                }
            }
            else
            {
                _honeyDestoyed = 0;
            }

            // Flags and lastMove reset on both branches, so the next spent move is judged afresh.
            isDestroyedSomeone = false;
            mainRoutine = null;
            lastMove = SessionAssistant.MovesCount;
            _honeyDestoyed = 0;
            SessionAssistant.main.processing--;
        }

        private void SpawnHoney(int prev, int current)
        {
           
            // lastMove only ever rises here; a drop leaves it in place so OnHoneyDestroy can
            // detect the spent move.
            if (lastMove < current)
            {
                lastMove = current;
            }

            // A pass starts only when the count did not rise, e.g. 20 to 19 starts one while 19 to
            // 22 only updates lastMove.
            if (current <= prev && _cachedHoneyList != null && 0 < _cachedHoneyList.Count)
            {
                mainRoutine = StartCoroutine(MainRoutine());
            }
        }

        /// <summary>
        /// Board counts as settled when gravity is allowed and no collapse is in progress.
        /// </summary>
        bool IsNoCollapsing() => SessionAssistant.main.CanIGravity() && !(SessionAssistant.main.collapsing > 0);

        void OnDestroy()
        {
            // Unsubscribes here as well as in ResetAll, so the static event keeps no handler for a
            // destroyed object.
            SessionAssistant.OnMovesCountWasChanged -= SpawnHoney;
        }

    }
}
