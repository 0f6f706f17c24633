/*
 * Runs a flowerbed box that loses one visible level sprite per crush and, once its level reaches
 * zero, flies new chips with the box's own id onto randomly picked eligible slots. TryCrush lowers
 * the level and starts the Spawn coroutine. Spawn raises the session's processing, matching and
 * animate counters, then waits for the field to settle. It launches the chips, fades the chips
 * they replace, and swaps them in after the longest flight. Unfill then restores the sprites. The
 * target list and slot table are shared by each spawn and cleared at its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Match3Engine;
using Match3Engine.ObjectPool;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3Engine.FlowerbedImpl
{
    /// <summary>
    /// Box variant: every level sprite starts visible and one is hidden per hit; at zero it
    /// releases up to five chips, with input locked for the whole spawn.
    /// </summary>
    public class DisActiveRopesImpl : IFlowerbedImpl
    {
        /// <summary>
        /// Checked by TryCrush so hits during a spawn do nothing.
        /// </summary>
        private bool _animating = false;
        /// <summary>
        /// Candidate slots from GetSlots; each picked slot is removed so one spawn never targets a
        /// slot twice.
        /// </summary>
        private List<Slot> _allTargetSlots = new List<Slot>();
        /// <summary>
        /// Pairs each locked target slot with the chip flying to it, read after the flights end to
        /// do the swap.
        /// </summary>
        private Dictionary<Slot, Chip> _spawnTargetTable = new Dictionary<Slot, Chip>();

        /// <summary>
        /// Unlike the active variant, this also excludes chips about to collapse into a powerup but
        /// allows balloon chips.
        /// </summary>
        private Predicate<Slot> _replaceCondition = s =>
            SessionAssistant.CanReplaceChip(s) &&
            s.GetChip().powerup == 0 &&
            s.GetChip().bonus == 0 &&
            SessionAssistant.logic.CanReplaceItem(s.GetChip().id) &&
            !SessionAssistant.logic.CollectionItem(s.GetChip().id) &&
            !s.GetChip().collapseToPowerup &&
            !s.GetPortal() &&
            s.GetChip().GetComponent<Panther>() == null &&
            s.GetChip().GetComponent<Kangaroo>() == null &&
            !(s.GetChip() is MushroomChip)&&
            !(s.GetChip() is IceMushroom) ;
        
        // Coroutines
        IEnumerator _gravityDelay;
        /// <summary>
        /// One frame passes between launches.
        /// </summary>
        YieldInstruction _spawnDelay = new WaitForEndOfFrame();
        /// <summary>
        /// Pause between refill steps in Unfill.
        /// </summary>
        YieldInstruction _unfillDuration = new WaitForSeconds(0.05f);
        private Transporter transporterMain;

        public DisActiveRopesImpl()
        {
            _gravityDelay = Utils.WaitFor(SessionAssistant.main.CanIWait, 0.25f);
        }
        
        public void Initialize(Flowerbed context)
        {
            // Every sprite is shown whatever the level, so a fresh box looks full.
            for (int i = 0; i < context.levelSprites.Length; i++)
            {
                context.levelSprites[i].enabled = true;
            }
        }
        
        public void TryCrush(Flowerbed context)
        {
            
            if (!_animating)
            {
                SessionAssistant.main.Pool.Pop("WoodCrush", new AutoPushParticleEffect.Memento()
                {
                    position = context.transform.position,
                    rotation = Quaternion.identity,
                });
                
                AudioAssistant.Shot("RopeCrush");
                
                // StartCoroutine runs Spawn up to its first yield at once, so _animating is
                // already true before another hit can arrive.
                context.level--;
                SetFilledSprite(context);

                if (context.level <= 0)
                {
                    context.StartCoroutine(Spawn(context));
                }
            }
        }

        private IEnumerator Spawn(Flowerbed context)
        {
            // Input stays locked until the matching UnlockInput at the end of Spawn.
            ControlAssistant.LockInput();
            _animating = true;
            SessionAssistant.main.processing++;

            context.processParticles.Play();
           transporterMain = null;
           // The main transporter, if any, is found before waiting so the spawn can also wait for
           // it.
           if (FieldAssistant.main.GetCachedItems<Transporter>() != null)
           {
               transporterMain = FieldAssistant.main.GetCachedItems<Transporter>().Find(t => t.Main == true);
           }
           
           yield return new WaitForSeconds(0.1f);
            yield return Utils.WaitFor(() => SessionAssistant.main.CanIWaitAndShow() && SessionAssistant.main.collapsing <= 0, 0.28f);
            
            if (transporterMain!=null)
            {
                yield return Utils.WaitFor(()=>transporterMain.IsMoved || SessionAssistant.logic.IsPlaying, 0.15f);
            }

            // Held for the whole flight and swap, then released before Unfill.
            SessionAssistant.main.matching++;
            SessionAssistant.main.animate++;
            FieldAssistant.main.GetSlots(_replaceCondition, ref _allTargetSlots);

            float maxFlyDuration = 0;
            // At most 5 chips; with fewer candidates, all of them are used.
            int spawnItemsCount = _allTargetSlots.Count >= 5 ? 5 : _allTargetSlots.Count;
            
            AudioAssistant.Shot("Fruit_Box_Open");
           
            while (spawnItemsCount > 0)
            {
                // Random.Range with ints excludes the upper bound, so the index is always valid
                // for the shrinking list.
                int randIndex = Random.Range(0, _allTargetSlots.Count);
                Slot targetSlot = _allTargetSlots[randIndex];
                
                _allTargetSlots.RemoveAt(randIndex);
                
                int spawnId = context.id;
                // The new chip takes the box's id and is born at the box's position.
                Chip spawnChip = FieldAssistant.main.GetNewSimpleChip(context.slot.x, context.slot.y, context.transform.position, spawnId, 0, 0, true);
                // Drawn above the board while flying; set back to Default once placed.
                spawnChip.artRootComponent.SetLayer("Particles");
                spawnChip.LockShuffle = true;
                
                // Launch offset is a half-unit vector turned by a random angle, so each chip
                // leaves in a different direction.
                var flyDuration = AnimationAssistant.main.CollectElemFlyTo(spawnChip.transform, targetSlot.transform.position, (Vector3.up * 0.5f).Rotate2DVec(Random.Range(0, 360)),0.00001f,0.5f,0.9f,1f,true);
                
                if (maxFlyDuration < flyDuration) maxFlyDuration = flyDuration;
                
                // Targets are not re-checked here; a slot locked meanwhile gets its flying chip
                // destroyed and no table entry.
                if (targetSlot.locked)
                {
                    spawnChip.DestroyChip(true);
                }
                else
                {
                    targetSlot.locked = true;
                    // The fade runs for the flight time, starting after a 0.1 s delay, so the old
                    // chip is mostly gone when the new one lands.
                    HideTargetChip(targetSlot.GetChip(), flyDuration);
                    _spawnTargetTable.Add(targetSlot, spawnChip);
                }
                
                spawnItemsCount--;
                
                yield return _spawnDelay;
            }
            // Hides as many fruits on the box as chips that actually landed.
            context.SetVisibleFuitsOnBox(false,_spawnTargetTable.Count);
            // Waiting for the longest flight means every spawned chip has landed before any swap.
            yield return new WaitForSeconds(maxFlyDuration);

            foreach (var kvp in _spawnTargetTable)
            {
                Chip c = kvp.Key.GetChip();
                // Slots now holding a Panther or Kangaroo keep that chip; the spawned chip is discarded.
                if (c is Panther || c is Kangaroo)
                {
                    kvp.Value.DestroyChip(true);
                    kvp.Key.locked = false;
                    continue;
                }

                if (c != null)
                {
                    // The replaced chip is hidden rather than matched, so it does not count as a
                    // match.
                    c.HideChip();
                }
                // Places the spawned chip in the slot, replacing the faded chip.
                kvp.Key.SetChip(kvp.Value);

                kvp.Value.artRootComponent.SetLayer("Default");
                kvp.Key.locked = false;
            }
            

            // Clearing keeps the next spawn from reusing old slots or adding a key twice.
            _allTargetSlots.Clear();
            _spawnTargetTable.Clear();
            context.processParticles.Stop();

            SessionAssistant.main.animate--;
            SessionAssistant.main.matching--;
            
            // Example: level 0 with 3 sprites steps level through 0, 1, 2, 3, showing one more
            // sprite each 0.05 s.
            yield return Unfill(context);
            // All fruits on the box are shown again after the refill.
            context.SetVisibleFuitsOnBox(true,context.chipSlots.Length);
            _animating = false;

            // Processing and input are released last, after the box is full again.
            SessionAssistant.main.processing--;
            ControlAssistant.UnlockInput();
        }
        
        private void HideTargetChip(Chip chip, float duration)
        {
            if (chip)
            { 
                // Gravity is locked so the fading chip stays put until it is replaced.
                chip.LockGravity = true;
                chip.artRoot.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0), duration).SetDelay(0.1f);
            }
        }
        
        private IEnumerator Unfill(Flowerbed context)
        {
            for (int i = context.level; i <= context.levelSprites.Length; i++)
            {
                context.level = i;
                SetFilledSprite(context);
                yield return _unfillDuration;
            }
            // Leaves the box at full level, ready for the next round of crushes.
            context.level = context.levelSprites.Length;
        }
        
        /// <summary>
        /// Shows the first level sprites; level 2 with 3 sprites shows indices 0 and 1.
        /// </summary>
        private void SetFilledSprite(Flowerbed context)
        {
            for (int i = 0; i < context.levelSprites.Length; i++)
            {
                // Level 0 or below hides every sprite; a level at or above the sprite count shows
                // them all.
                if (context.level - 1 < i)
                {
                    context.levelSprites[i].enabled = false;
                }
                else
                {
                    context.levelSprites[i].enabled = true;
                }
            }
        }
    }
}
