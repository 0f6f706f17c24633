/*
 * One cell of a conveyor belt. Cells are linked through Next and Prev. The cell marked Main
 * listens for changes to the move count: each spent move adds one pending shift and locks input,
 * and a single coroutine works through those shifts one at a time. Each shift starts on Main's
 * neighbour and walks the chain through MoveForward or MoveBackward (backward when Inverse is
 * set). Every cell reads its current chip before starting its own move, so all chips advance one
 * cell together. A chip slides between adjacent slots and is hidden and reborn across a gap.
 * _movingCounter lets Main wait until its own incoming move has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Match3Engine;
using Match3Engine.Extension;
using UnityEngine;

namespace Match3Engine
{
    public class Transporter : Immovable
    {

        /// <summary>
        /// Belt identifier. TransporterBack compares it with neighbouring cells and also adds it to
        /// border sorting orders.
        /// </summary>
        public int TransportId;
        /// <summary>
        /// Sorting order given to SubstrateLayer2 while the chip on this cell is at rest.
        /// </summary>
        public int baseLayer = 30;
        public Slot slot;
        public SpriteRenderer arrow;
        public SpriteRenderer Substrate;
        public SpriteRenderer SubstrateLayer2;
        /// <summary>
        /// Side of this slot on which Next's or Prev's slot lies, found in Initialize. Side.Null
        /// means the neighbour is not adjacent, which makes the chip teleport.
        /// </summary>
        private Side _nextSide;
        private Side _prevSide;
        public TransporterBack back;
        public bool Inverse;
        public Transporter Next;
        public Transporter Prev;
        public bool Main;
        public float MoveDuration = 0.4f;
        /// <summary>
        /// Set to false when a move is spent, and back to true by FinishMoveChip once a neighbour
        /// has delivered a chip out of this cell.
        /// </summary>
        public bool IsMoved { get; private set; }
        private Chip _currChip;
        private Color arrowColor;

        /// <summary>
        /// Number of move or teleport coroutines currently running on this cell. Main waits for its
        /// own count to reach zero before the next shift.
        /// </summary>
        private int _movingCounter;
        /// <summary>
        /// Pending shifts on the Main cell. Each one has locked input once and is unlocked once
        /// when it completes.
        /// </summary>
        private int _count;

        protected void Awake()
        {
            _movingCounter = 0;
            IsMoved = true;
            FieldAssistant.main.CacheItem(this);
        }

        protected void Start()
        {
            if (arrow)
            {
                arrowColor = arrow.color;
            }

            // arrowColor is captured just above so that CheckSubstrateForChip can restore the
            // arrow's original tint.
            UpdateArrow();
            if (Main)
            {
                SessionAssistant.OnMovesCountWasChanged += OnMoveHandler;
            }

            CheckSubstrateForChip(GetChip());
        }

        protected void OnDestroy()
        {
            if (Main)
            {
                SessionAssistant.OnMovesCountWasChanged -= OnMoveHandler;
            }
            FieldAssistant.main.RemoveCachedItem(this);
        }

        protected void Update()
        {
            // Drops the second substrate layer's sorting order to 0 while the slot's chip is
            // moving or swapping, and restores baseLayer otherwise.
            _currChip = slot.GetChip();

            if (SubstrateLayer2 != null && _currChip != null)
            {
                if (_currChip.move ||_currChip.swappingAnim || _currChip.swappingState)
                {
                     SubstrateLayer2.sortingOrder = 0;
                }
                else
                {
                    SubstrateLayer2.sortingOrder = baseLayer;
                }
            }
        }

        /// <summary>
        /// Must run after slots know their neighbours, because GetNeighborSide relies on
        /// GetNearSlot. It also wires the back tile to this cell before initializing it.
        /// </summary>
        public override void Initialize()
        {
            if (Next)
            {
                _nextSide = GetNeighborSide(Next.slot);
            }

            if (Prev)
            {
                _prevSide = GetNeighborSide(Prev.slot);
            }

            if (back)
            {
                back.transporter = this;
                back.slot = slot;
                back.Initialize();
            }
        }

        public override Chip GetChip()
        {
            return slot.GetChip();
        }


        /// <summary>
        /// Only a decrease in moves, meaning a move was spent, queues a shift, and only while the
        /// game is running with moves left. The coroutine is started only when _count was 0;
        /// further spent moves just raise _count, and the running loop picks them up. For example,
        /// two quick moves give _count 2, so one coroutine runs two shifts and unlocks input twice.
        /// </summary>
        private void OnMoveHandler(int prevMoves, int newMoves)
        {
			if (!gameObject.activeInHierarchy)
			{
				return;
			}

            if (prevMoves > newMoves)
            {
                IsMoved = false;

                if (SessionAssistant.logic.IsPlaying && !SessionAssistant.logic.IsFinished &&
                    SessionAssistant.logic.MovesCount > 0)
                {
                    ControlAssistant.LockInput();
                    if (_count == 0)
                    {
                        IsMoved = false;
                        StartCoroutine(StartMovingChipsRoutine());
                    }

                    _count++;
                }
            }
        }

        /// <summary>
        /// First waits 0.1 seconds, then waits until SessionAssistant allows showing and nothing is
        /// collapsing (checked with a 0.2 argument). Each shift raises the animate and matching
        /// counters around its work and increments EventCount. If the game has stopped, all pending
        /// shifts are dropped and input is unlocked a single time.
        /// </summary>
        private IEnumerator StartMovingChipsRoutine()
        {
            yield return new WaitForSeconds(0.1f);

            yield return Utils.WaitFor(() =>
            {
                return SessionAssistant.main.CanIWaitAndShow() && SessionAssistant.main.collapsing <= 0;
            }, 0.2f);

            if (SessionAssistant.logic.IsPlaying && !SessionAssistant.logic.IsFinished)
            {
                while (_count > 0)
                {
                    SessionAssistant.main.animate++;
                    SessionAssistant.main.matching++;
                    var chip = GetChip();

                    if (chip == null)
                    {
                        Debug.Log("To long has no chip! Slot - " + slot.x + ":" + slot.y);
                    }


                    if (Inverse)
                    {
                        // Main's own chip is handed to the neighbour, and the chain then carries
                        // each cell's chip onward until the call comes back to Main.
                        Prev.MoveBackward(slot, chip);
                    }
                    else
                    {
                        Next.MoveForward(slot, chip);
                    }

                    yield return new WaitWhile(() => 0 < _movingCounter);
                    yield return new WaitForSeconds(0.1f);
                    
                    SessionAssistant.EventCount++;

                    SessionAssistant.main.animate--;
                    SessionAssistant.main.matching--;

                    _count--;

                    ControlAssistant.UnlockInput();
                }
            }
            else
            {
                _count = 0;
                ControlAssistant.UnlockInput();
            }
        }


        /// <summary>
        /// The chip arriving here comes from Prev, so a non-adjacent Prev (Side.Null) makes it
        /// teleport instead of slide. prevChip is read before the move starts, so the chip passed
        /// on is the one leaving this cell. The recursion stops at Main, which only receives its
        /// chip.
        /// </summary>
        private void MoveForward(Slot fromSlot, Chip chip)
        {
            var prevChip = GetChip();

            if (_prevSide == Side.Null)
            {
                StartCoroutine(TeleportChipRoutine(fromSlot, chip));
            }
            else
            {
                StartCoroutine(MoveChipRoutine(fromSlot, chip));
            }

            if (!Main && Next)
            {
                Next.MoveForward(slot, prevChip);
            }
        }

        /// <summary>
        /// Mirror of MoveForward for inverse belts: the chip comes from Next, and the chain
        /// continues through Prev until it reaches Main.
        /// </summary>
        private void MoveBackward(Slot fromSlot, Chip chip)
        {
            var prevChip = GetChip();

			if (_nextSide == Side.Null)
			{
				StartCoroutine(TeleportChipRoutine(fromSlot, chip));
			}
			else
			{
				StartCoroutine(MoveChipRoutine(fromSlot, chip));
			}

            if (!Main && Prev)
            {
                Prev.MoveBackward(slot, prevChip);
            }
        }

        private void FinishMoveChip()
        {
            UpdateArrow();
            IsMoved = true;
        }


        /// <summary>
        /// Points the arrow toward Next. For example, slot (2,3) with Next at (2,4) has fromY &lt;
        /// toY and rotates to 90 degrees. Later checks override earlier ones, so a diagonal step
        /// takes the vertical angle. When Next is more than one cell away, Prev's arrow rotation is
        /// copied, so Next, and Prev for such gaps, must be set whenever arrow exists.
        /// </summary>
        private void UpdateArrow()
        {
            if (arrow)
            {
                var fromX = slot.x;
                var fromY = slot.y;
                var toX = Next.slot.x;
                var toY = Next.slot.y;
                var deltaCountX = Math.Abs(fromX - toX);
                var deltaCountY = Math.Abs(fromY - toY);
                if (deltaCountX > 1 || deltaCountY > 1)
                {
                    arrow.transform.rotation = Prev.arrow.transform.rotation;
                }
                else
                {
                    if (fromX > toX)
                    {
                        arrow.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
                    }

                    if (fromX < toX)
                    {
                        arrow.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                    }

                    if (fromY > toY)
                    {
                        arrow.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
                    }

                    if (fromY < toY)
                    {
                        arrow.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the chip and the substrate together from the source slot to this slot over
        /// MoveDuration, driven by Time.deltaTime. With the default 0.4 seconds, after 0.2 seconds
        /// both are halfway. waitChip stays set during the slide. The chip then snaps to the end,
        /// gets a new movement ID and is stored in this slot. Whichever neighbour sent the chip is
        /// told to finish, so it updates its arrow and IsMoved.
        /// </summary>
        private IEnumerator MoveChipRoutine(Slot fromSlot, Chip chip)
        {
            _movingCounter++;
            Vector3 posA = fromSlot.transform.position;
            Vector3 posB = slot.transform.position;

            CheckSubstrateForChip(chip);

            Substrate.transform.position = posA;

            slot.waitChip = true;

            float progress = 0.0f;

            while (progress < MoveDuration)
            {
                if (chip != null)
                {
                    chip.transform.position = Vector3.Lerp(posA, posB, progress / MoveDuration);
                }
                Substrate.transform.position = Vector3.Lerp(posA, posB, progress / MoveDuration);

                progress += Time.deltaTime;
                yield return null;
            }

            if (chip != null)
            {
                chip.transform.position = posB;
                chip.movementID = SessionAssistant.main.GetMovementID();
            }

            slot.waitChip = false;

            SetChip(chip);

            if (Prev && Prev.slot == fromSlot)
            {
                Prev.FinishMoveChip();
            }


            if (Next && Next.slot == fromSlot)
            {
                Next.FinishMoveChip();
            }

            _movingCounter--;
        }

        /// <summary>
        /// The substrate jumps straight to this slot. The chip plays ChipHide, is placed here and
        /// stored in the slot, plays ChipBorn, and then goes back to the animation it was playing
        /// before. With a null chip, only the flags and neighbours are updated and the slot is left
        /// as it was.
        /// </summary>
        private IEnumerator TeleportChipRoutine(Slot fromSlot, Chip chip)
        {
            _movingCounter++;

            CheckSubstrateForChip(chip);
            Substrate.transform.position = slot.transform.position;

            slot.waitChip = true;

            if (chip != null)
            {
                var prevAnim = chip.animController.GetPlayingAnimation();
                var hide = chip.animController.PlayAnimation("ChipHide", false);
                yield return new WaitForSeconds(hide);

                if (chip != null)
                {
                    chip.transform.position = transform.position;
                    SetChip(chip);

                    var born = chip.animController.PlayAnimation("ChipBorn", false);
                    yield return new WaitForSeconds(born);
                    
                    chip.animController.PlayAnimation(prevAnim, false);
                }
            }


            slot.waitChip = false;


            if (Prev && Prev.slot == fromSlot)
            {
                Prev.FinishMoveChip();
            }


            if (Next && Next.slot == fromSlot)
            {
                Next.FinishMoveChip();
            }


            _movingCounter--;
        }

        private void SetChip(Chip chip)
        {
            slot.SetChip(chip);
        }

        /// <summary>
        /// Returns the first side from Utils.allSides whose near slot is s, or Side.Null when s is
        /// not a direct neighbour.
        /// </summary>
        private Side GetNeighborSide(Slot s)
        {
            foreach (var allSide in Utils.allSides)
            {
                if (slot.GetNearSlot(allSide) == s)
                {
                    return allSide;
                }
            }

            return Side.Null;
        }

        /// <summary>
        /// A chip that locks both gravity and destruction hides the substrate, its second layer and
        /// the arrow by setting alpha to 0. Any other chip, or no chip, shows them again. The Unity
        /// bool check treats a destroyed chip as absent.
        /// </summary>
        private void CheckSubstrateForChip(Chip chip)
        {

            if (chip && chip.LockGravity && chip.LockDestroy)
            {
                 Substrate.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                if(SubstrateLayer2)
                    SubstrateLayer2.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                if(arrow)
                    arrow.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            }
            else
            {
                 Substrate.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                 if(SubstrateLayer2)
                     SubstrateLayer2.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                 if(arrow)
                    arrow.color = arrowColor;
            }
        }

        /// <summary>
        /// Digit packing helpers: GetPrev(47) is 4 and GetNew(47) is 7. SetValue(4, 7) gives 47 on
        /// a non-Main cell, but just 7 on Main.
        /// </summary>
        private int GetPrev(int value)
        {
            return value / 10;
        }

        private int GetNew(int value)
        {
            return value % 10;
        }

        private int SetValue(int valueNow, int valueNew)
        {
            if (Main)
            {
                return valueNew;
            }
            else
            {
                return (valueNow * 10) + valueNew;
            }
        }
    }
}
