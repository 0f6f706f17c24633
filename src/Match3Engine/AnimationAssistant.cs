using System;
using System.Collections;
using System.Collections.Generic;
using Match3Engine.Extension;
using UnityEngine;
using static Match3Engine.Core.Ability.Interact;

namespace Match3Engine
{
    /// <summary>
    /// Plays the moves of the board and the flights of collected things. A player's swap is played
    /// here and kept only if it makes a match or a powerup combination; then it costs one move,
    /// otherwise the chips swap back for free. Matches of four or more collapse into a bomb here.
    /// Each Fly method starts its flight and returns how long it takes.
    /// </summary>
    public class AnimationAssistant : MonoBehaviour
    {
        public static AnimationAssistant main;

        /// <summary>
        /// When set (a tutorial step), only swaps it returns true for are played; the others are
        /// refused.
        /// </summary>
        public Func<Chip, Chip, bool> SwapChecker;

        [SerializeField] private float swapDuration = 0.14f;
        [SerializeField] private float swapSettle = 0.06f;
        [SerializeField] private float fakeSwapDuration = 0.2f;
        [SerializeField] private float collapseDuration = 0.2f;
        [SerializeField] private string swapEffectName = "SwapEffect";

        private void Awake()
        {
            main = this;
        }

        private void OnDestroy()
        {
            if (main == this)
            {
                main = null;
            }
        }

        #region Swap

        /// <summary>
        /// The player drags chip toward side. The swap is played when the board is idle and both
        /// chips and slots may swap; anything else plays the refused swap.
        /// </summary>
        public void SwapChipTo(Chip chip, Side side)
        {
            if (!chip || !chip.parentSlot || !SessionAssistant.main.CanIWait())
            {
                return;
            }

            Slot from = chip.parentSlot.slot;
            Slot to = from.GetNearSlot(side);
            Chip target = to ? to.GetChip() : null;

            if (!to || !target || !CanSwap(chip, target))
            {
                FakeSwapHandler(chip, side);
                return;
            }

            StartCoroutine(SwapRoutine(chip, target, side, true));
        }

        /// <summary>
        /// A move chosen by the bot: a and b are neighbours; played as if the player dragged a onto
        /// b.
        /// </summary>
        public void SwapTwoItem(Chip a, Chip b)
        {
            if (!a || !b || !a.parentSlot || !b.parentSlot)
            {
                return;
            }

            Side side = GetSide(a.parentSlot.slot, b.parentSlot.slot);
            if (side == Side.Null || !CanSwap(a, b))
            {
                FakeSwapHandler(a, side);
                return;
            }

            StartCoroutine(SwapRoutine(a, b, side, true));
        }

        /// <summary>
        /// Exchanges the slots of a and b at once, with no animation, check or move (shuffle). The
        /// chips stay where they are drawn; the caller moves them.
        /// </summary>
        public void SwapTwoItemNow(Chip a, Chip b)
        {
            if (!a || !b || !a.parentSlot || !b.parentSlot)
            {
                return;
            }

            Slot slotA = a.parentSlot.slot;
            Slot slotB = b.parentSlot.slot;
            slotB.SetChip(a);
            slotA.SetChip(b);
        }

        /// <summary>
        /// Moves chip into the empty slot at side (the glove on an empty neighbour); nothing is
        /// checked or spent.
        /// </summary>
        public void SwapChipsHandler(Chip chip, Slot slot, Side side)
        {
            if (!chip || !chip.parentSlot || !slot)
            {
                return;
            }

            StartCoroutine(MoveToEmptyRoutine(chip, slot));
        }

        /// <summary>
        /// The refused swap: the chip leans toward side and comes back.
        /// </summary>
        public void FakeSwapHandler(Chip chip, Side side)
        {
            if (!chip || !chip.parentSlot || chip.swappingAnim)
            {
                return;
            }

            AudioAssistant.Shot("SwapFail");
            StartCoroutine(FakeSwapRoutine(chip, side));
        }

        public string GetSwapAnimation(Side side)
        {
            return "ChipSwap" + side;
        }

        public string GetSwapAnimationOposite(Side side)
        {
            return "ChipSwap" + MirrorSide(side);
        }

        /// <summary>
        /// A short effect at position, turned toward side, when the prefab is there.
        /// </summary>
        public void ShowSwapEffect(Vector3 position, Side side)
        {
            AudioAssistant.Shot("Swap");
            if (!ContentAssistant.main || !ContentAssistant.main.HasItem(swapEffectName))
            {
                return;
            }

            Vector3 direction = SideToVector(side);
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            GameObject effect = ContentAssistant.main.GetItem(swapEffectName, position, Quaternion.Euler(0f, 0f, angle), null);
            Destroy(effect, 1f);
        }

        private bool CanSwap(Chip a, Chip b)
        {
            if (!a.SwapUnlocked() || !b.SwapUnlocked())
            {
                return false;
            }

            if (!a.parentSlot.slot.SwapUnlocked() || !b.parentSlot.slot.SwapUnlocked())
            {
                return false;
            }

            return SwapChecker == null || SwapChecker(a, b);
        }

        private IEnumerator SwapRoutine(Chip a, Chip b, Side side, bool checkResult)
        {
            SessionAssistant.main.animate++;

            SlotForChip slotA = a.parentSlot;
            SlotForChip slotB = b.parentSlot;

            a.animController.PlayAnimation(GetSwapAnimation(side));
            b.animController.PlayAnimation(GetSwapAnimationOposite(side));
            ShowSwapEffect(a.transform.position, side);

            yield return Exchange(a, b);

            if (!a || !b)
            {
                SessionAssistant.main.animate--;
                yield break;
            }

            // The dragged chip is the newest mover, so a powerup made by this swap appears where
            // it went.
            b.movementID = SessionAssistant.main.GetMovementID();
            a.movementID = SessionAssistant.main.GetMovementID();

            bool accepted = !checkResult || Combination(a, b) || HasMatch(a) || HasMatch(b);
            if (accepted)
            {
                SessionAssistant.MovesCount -= 1;
                SessionAssistant.EventCount++;
            }
            else
            {
                AudioAssistant.Shot("SwapFail");
                yield return new WaitForSeconds(swapSettle);
                if (a && b && a.parentSlot == slotB && b.parentSlot == slotA)
                {
                    yield return Exchange(a, b);
                }
            }

            SessionAssistant.main.animate--;
        }

        /// <summary>
        /// Moves a and b into each other's slots and hands the slots over.
        /// </summary>
        private IEnumerator Exchange(Chip a, Chip b)
        {
            SlotForChip slotA = a.parentSlot;
            SlotForChip slotB = b.parentSlot;
            Vector3 posA = slotA.transform.position;
            Vector3 posB = slotB.transform.position;

            a.swappingState = b.swappingState = true;
            a.swappingAnim = b.swappingAnim = true;
            slotA.slot.waitChip = slotB.slot.waitChip = true;

            float progress = 0f;
            while (progress < swapDuration && a && b)
            {
                a.transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
                b.transform.position = Vector3.Lerp(posB, posA, progress / swapDuration);
                progress += Time.deltaTime;
                yield return null;
            }

            if (slotA)
            {
                slotA.slot.waitChip = false;
            }
            if (slotB)
            {
                slotB.slot.waitChip = false;
            }
            if (!a || !b)
            {
                yield break;
            }

            slotB.slot.SetChip(a);
            slotA.slot.SetChip(b);
            a.transform.localPosition = Vector3.zero;
            b.transform.localPosition = Vector3.zero;
            a.swappingState = b.swappingState = false;
            a.swappingAnim = b.swappingAnim = false;
        }

        /// <summary>
        /// Powerups swapped together: two bombs or two rainbows mix; a rainbow swapped with any
        /// other chip strikes every chip of that chip's id (a bomb's id sends bombs instead).
        /// </summary>
        private bool Combination(Chip a, Chip b)
        {
            if (a.powerup != Chip.PowerupType.None && a.powerup == b.powerup && BoostManager.MixPowerups(a, b))
            {
                return true;
            }

            RainbowChip rainbow = a as RainbowChip;
            Chip other = b;
            if (rainbow == null)
            {
                rainbow = b as RainbowChip;
                other = a;
            }

            if (rainbow == null || other is RainbowChip || other.chipType == Chip.ChipType.Juice)
            {
                return false;
            }

            rainbow.Collect(other.id, other);
            return true;
        }

        private static bool HasMatch(Chip chip)
        {
            return chip && chip.parentSlot && chip.parentSlot.MatchAnaliz() != null;
        }

        private IEnumerator MoveToEmptyRoutine(Chip chip, Slot slot)
        {
            SessionAssistant.main.animate++;
            chip.swappingAnim = true;
            slot.waitChip = true;

            Vector3 start = chip.transform.position;
            Vector3 end = slot.transform.position;
            float progress = 0f;
            while (progress < swapDuration && chip)
            {
                chip.transform.position = Vector3.Lerp(start, end, progress / swapDuration);
                progress += Time.deltaTime;
                yield return null;
            }

            slot.waitChip = false;
            if (chip)
            {
                slot.SetChip(chip);
                chip.transform.localPosition = Vector3.zero;
                chip.swappingAnim = false;
                chip.movementID = SessionAssistant.main.GetMovementID();
            }

            SessionAssistant.main.animate--;
        }

        private IEnumerator FakeSwapRoutine(Chip chip, Side side)
        {
            chip.swappingAnim = true;
            Transform slot = chip.parentSlot.transform;
            Vector3 lean = SideToVector(side) * (FieldAssistant.main ? FieldAssistant.main.slotOffset : 0.7f) * 0.3f;

            float progress = 0f;
            while (progress < fakeSwapDuration && chip && slot)
            {
                float t = progress / fakeSwapDuration;
                chip.transform.position = slot.position + lean * (t < 0.5f ? t * 2f : 2f - t * 2f);
                progress += Time.deltaTime;
                yield return null;
            }

            if (chip)
            {
                if (chip.parentSlot)
                {
                    chip.transform.localPosition = Vector3.zero;
                }
                chip.swappingAnim = false;
            }
        }

        #endregion

        #region Collapse

        /// <summary>
        /// A match of four or more: the chips of collapseList fly into the slot (px, py) and are
        /// matched there, the other chips of solutionList are matched where they are, and a bomb
        /// of radius size (0 for four or a square, 1 for five, up to 3) is made in (px, py).
        /// </summary>
        public void CollapseChipsToBomb(int size, int px, int py, List<Chip> collapseList, List<Chip> solutionList)
        {
            StartCoroutine(CollapseRoutine(Mathf.Clamp(size, 0, 3), px, py, new List<Chip>(collapseList), new List<Chip>(solutionList)));
        }

        private IEnumerator CollapseRoutine(int radius, int px, int py, List<Chip> collapseList, List<Chip> solutionList)
        {
            SessionAssistant.main.collapsing++;
            SessionAssistant.main.matching++;

            Slot target = FieldAssistant.main.GetSlot(px, py);

            foreach (Chip chip in solutionList)
            {
                if (chip && !collapseList.Contains(chip) && chip.parentSlot)
                {
                    chip.parentSlot.slot.ProcessMatch(new MatchInfo(true));
                }
            }

            foreach (Chip chip in collapseList)
            {
                if (chip)
                {
                    chip.collapseToPowerup = true;
                }
            }

            if (target)
            {
                Vector3 end = target.transform.position;
                var starts = new Dictionary<Chip, Vector3>();
                foreach (Chip chip in collapseList)
                {
                    if (chip)
                    {
                        starts[chip] = chip.transform.position;
                    }
                }

                float progress = 0f;
                while (progress < collapseDuration)
                {
                    foreach (var pair in starts)
                    {
                        if (pair.Key)
                        {
                            pair.Key.transform.position = Vector3.Lerp(pair.Value, end, progress / collapseDuration);
                        }
                    }
                    progress += Time.deltaTime;
                    yield return null;
                }
            }

            foreach (Chip chip in collapseList)
            {
                if (chip && chip.parentSlot)
                {
                    chip.parentSlot.slot.ProcessMatch(new MatchInfo(true), false, true, true);
                }
            }

            bool made = false;
            if (target && SessionAssistant.IsPlaying)
            {
                Chip current = target.GetChip();
                if (current && !current.destroing)
                {
                    current.HideChip();
                }

                FieldAssistant.main.GetNewBombByRadius(px, py, target.transform.position, radius);
                made = true;
            }

            SessionAssistant.main.matching--;
            SessionAssistant.main.collapsing--;

            // The appear effect comes last, after the board is free again.
            if (made)
            {
                SessionAssistant.main.CreateEffect(target.transform.position);
            }
        }

        #endregion

        #region Flights

        /// <summary>
        /// Flies item to target: after delay it is thrown along impulse over impulseDuration while
        /// its scale goes to impulseScale, then it flies on to target at speed units a second while
        /// its scale goes to endScale. With curved set the flight bends to the side. Returns the
        /// whole time.
        /// </summary>
        public float CollectElemFlyTo(Transform item, Vector3 target, Vector3 impulse, float delay, float impulseDuration,
            float impulseScale, float endScale, bool curved, float speed = 8f)
        {
            if (!item)
            {
                return 0f;
            }

            delay = Mathf.Max(0f, delay);
            Vector3 peak = item.position + impulse;
            peak.z = item.position.z;
            float flyDuration = FlightTime(peak, target, speed);
            StartCoroutine(FlyRoutine(item, target, impulse, delay, impulseDuration, impulseScale, endScale, curved, flyDuration));
            return delay + impulseDuration + flyDuration;
        }

        /// <summary>
        /// A coin or energy drop flying to the HUD: a quick throw along impulse, then straight to
        /// target at speed units a second. Returns the whole time.
        /// </summary>
        public float CollectCoinFlyTo(Transform item, Vector3 target, Vector3 impulse, float speed)
        {
            if (!item)
            {
                return 0f;
            }

            const float impulseDuration = 0.3f;
            float flyDuration = FlightTime(item.position + impulse, target, speed);
            StartCoroutine(FlyRoutine(item, target, impulse, 0f, impulseDuration, 1f, 1f, false, flyDuration));
            return impulseDuration + flyDuration;
        }

        /// <summary>
        /// A new rainbow flying from the energy bar onto the board: it appears at startScale and
        /// grows to peakScale over appearDuration where it is, then flies to target at speed units a
        /// second, shrinking to endScale, and lands at its own size. Returns the whole time.
        /// </summary>
        public float NewRainbowFlyTo(Transform item, Vector3 target, float startScale, float appearDuration, float peakScale,
            float endScale, float speed)
        {
            if (!item)
            {
                return 0f;
            }

            float flyDuration = FlightTime(item.position, target, speed);
            StartCoroutine(NewRainbowRoutine(item, target, startScale, appearDuration, peakScale, endScale, flyDuration));
            return appearDuration + flyDuration;
        }

        private static float FlightTime(Vector3 from, Vector3 to, float speed)
        {
            return speed > 0f ? Vector3.Distance(from, to) / speed : 0f;
        }

        private IEnumerator FlyRoutine(Transform item, Vector3 target, Vector3 impulse, float delay, float impulseDuration,
            float impulseScale, float endScale, bool curved, float flyDuration)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            if (!item)
            {
                yield break;
            }

            Vector3 baseScale = item.localScale;
            Vector3 start = item.position;
            Vector3 peak = start + impulse;
            peak.z = start.z;

            float time = 0f;
            while (time < impulseDuration && item)
            {
                float t = time / impulseDuration;
                item.position = Vector3.Lerp(start, peak, 1f - (1f - t) * (1f - t));
                item.localScale = baseScale * Mathf.Lerp(1f, impulseScale, t);
                time += Time.deltaTime;
                yield return null;
            }

            Vector3 side = Vector3.Cross(target - peak, Vector3.forward).normalized * Vector3.Distance(peak, target) * 0.25f;
            time = 0f;
            while (time < flyDuration && item)
            {
                float t = time / flyDuration;
                Vector3 position = Vector3.Lerp(peak, target, t * t);
                if (curved)
                {
                    position += side * Mathf.Sin(t * Mathf.PI);
                }
                item.position = position;
                item.localScale = baseScale * Mathf.Lerp(impulseScale, endScale, t);
                time += Time.deltaTime;
                yield return null;
            }

            if (item)
            {
                item.position = target;
                item.localScale = baseScale * endScale;
            }
        }

        private IEnumerator NewRainbowRoutine(Transform item, Vector3 target, float startScale, float appearDuration, float peakScale,
            float endScale, float flyDuration)
        {
            Vector3 baseScale = item.localScale;
            Vector3 start = item.position;

            float time = 0f;
            while (time < appearDuration && item)
            {
                item.localScale = baseScale * Mathf.Lerp(startScale, peakScale, time / appearDuration);
                time += Time.deltaTime;
                yield return null;
            }

            time = 0f;
            while (time < flyDuration && item)
            {
                float t = time / flyDuration;
                item.position = Vector3.Lerp(start, target, t);
                item.localScale = baseScale * Mathf.Lerp(peakScale, endScale, t);
                time += Time.deltaTime;
                yield return null;
            }

            if (item)
            {
                item.position = target;
                item.localScale = baseScale;
            }
        }

        #endregion

        #region Sides

        private static Side GetSide(Slot from, Slot to)
        {
            if (from.x == to.x)
            {
                if (to.y == from.y + 1) return Side.Top;
                if (to.y == from.y - 1) return Side.Bottom;
            }
            else if (from.y == to.y)
            {
                if (to.x == from.x + 1) return Side.Right;
                if (to.x == from.x - 1) return Side.Left;
            }
            return Side.Null;
        }

        private static Side MirrorSide(Side side)
        {
            switch (side)
            {
                case Side.Top: return Side.Bottom;
                case Side.Bottom: return Side.Top;
                case Side.Left: return Side.Right;
                case Side.Right: return Side.Left;
                case Side.TopLeft: return Side.BottomRight;
                case Side.TopRight: return Side.BottomLeft;
                case Side.BottomLeft: return Side.TopRight;
                case Side.BottomRight: return Side.TopLeft;
            }
            return Side.Null;
        }

        /// <summary>
        /// Board y grows upward, so Top is +y.
        /// </summary>
        private static Vector3 SideToVector(Side side)
        {
            switch (side)
            {
                case Side.Top: return Vector3.up;
                case Side.Bottom: return Vector3.down;
                case Side.Left: return Vector3.left;
                case Side.Right: return Vector3.right;
                case Side.TopLeft: return new Vector3(-1f, 1f, 0f);
                case Side.TopRight: return new Vector3(1f, 1f, 0f);
                case Side.BottomLeft: return new Vector3(-1f, -1f, 0f);
                case Side.BottomRight: return new Vector3(1f, -1f, 0f);
            }
            return Vector3.zero;
        }

        #endregion
    }
}
