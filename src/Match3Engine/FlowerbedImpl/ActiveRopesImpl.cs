/*
 * Drives a flowerbed that fills over several hits and then throws copies of its own chip onto the
 * board. Each TryCrush lowers the flowerbed's level and redraws the matching level sprite. When
 * the level reaches zero, it starts the Spawn coroutine, which blocks further hits through
 * _animating while it runs. Spawn picks up to five replaceable slots, flies a new chip from the
 * flowerbed to each, swaps the new chips into those slots and then runs Unfill to bring the level
 * back to full. The SessionAssistant processing, animate and matching counters are raised around
 * this work and lowered again at its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine;
using Match3Engine.ObjectPool;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3Engine.FlowerbedImpl
{
    public class ActiveRopesImpl : IFlowerbedImpl
    {
        private bool _animating = false;
        
        /// <summary>
        /// Scratch list refilled with the candidate slots at each spawn. Each pick is removed as it
        /// is made, so no slot is chosen twice.
        /// </summary>
        private List<Slot> _allTargetSlots = new List<Slot>();
        /// <summary>
        /// Pairs each target slot with the chip flying toward it, so the swap can wait until all
        /// flights end. Emptied at the end of each spawn.
        /// </summary>
        private Dictionary<Slot, Chip> _spawnTargetTable = new Dictionary<Slot, Chip>();

        /// <summary>
        /// A slot qualifies only if its chip can be replaced, has no powerup or bonus, is not a
        /// collection item, is not on a portal, has no Panther or Kangaroo component, and is not a
        /// MushroomChip, IceMushroom or BallonChip.
        /// </summary>
        private Predicate<Slot> _replaceCondition = s =>
            SessionAssistant.CanReplaceChip(s) &&
            s.GetChip().powerup == 0 &&
            s.GetChip().bonus == 0 &&
            SessionAssistant.logic.CanReplaceItem(s.GetChip().id) &&
            !SessionAssistant.logic.CollectionItem(s.GetChip().id) &&
            !s.GetPortal() &&
            s.GetChip().GetComponent<Panther>() == null &&
            s.GetChip().GetComponent<Kangaroo>() == null &&
            !(s.GetChip() is MushroomChip) &&
            !(s.GetChip() is IceMushroom)&&
            !(s.GetChip() is BallonChip);
        
        // Coroutines
        IEnumerator _gravityDelay;
        YieldInstruction _spawnDelay = new WaitForEndOfFrame();
        YieldInstruction _unfillDuration = new WaitForSeconds(0.025f);
        private Coroutine spawnRoutine;
        private FruitBoxMiniLogic fruitBoxMiniLogic;
        private Transporter transporterMain;
        
        public ActiveRopesImpl()
        {
            _gravityDelay = Utils.WaitFor(SessionAssistant.main.CanIWait, 0.25f);
        }

        /// <summary>
        /// Hides every level sprite, so nothing is drawn until the first hit sets one.
        /// </summary>
        public void Initialize(Flowerbed context)
        {
            for (int i = 0; i < context.levelSprites.Length; i++)
            {
                context.levelSprites[i].enabled = false;
            }
        }
        
        public void TryCrush(Flowerbed context)
        {
            if (fruitBoxMiniLogic == null)
            {
                fruitBoxMiniLogic = SessionAssistant.logic.gameObject.GetComponent<FruitBoxMiniLogic>();
            }
            // While a spawn is running, hits are ignored entirely: no effect is shown and the
            // level does not change.
            if (!_animating)
            {
                SessionAssistant.main.Pool.Pop("WellCrush", new AutoPushParticleEffect.Memento()
                {
                    position = context.transform.position,
                    rotation = Quaternion.identity,
                });

                // Example with three level sprites at level 3: the first hit makes level 2 and
                // shows sprites[2], and the third hit makes level 0 and starts the spawn.
                context.level--;
                SetFilledSprite(context);

                if (context.level <= 0)
                {
                    if (spawnRoutine!=null)
                    {
                        context.StopCoroutine(spawnRoutine);
                    }
                    
                   spawnRoutine = context.StartCoroutine(Spawn(context));
                }
            }
        }

        private IEnumerator Spawn(Flowerbed context)
        {
            // Set before the first yield, so a TryCrush that arrives during the waits below is
            // already ignored.
            _animating = true;
            SessionAssistant.main.processing++;
            
            context.processParticles.Play();
            
            transporterMain = null;
            if (FieldAssistant.main.GetCachedItems<Transporter>() != null)
            {
                // The first cached Transporter marked Main, if there is one, is waited on below.
                transporterMain = FieldAssistant.main.GetCachedItems<Transporter>().Find(t => t.Main == true);
            }
           
            yield return new WaitForSeconds(0.1f);
            // Waits until the session allows showing and no collapse is in progress.
            yield return Utils.WaitFor(() => SessionAssistant.main.CanIWaitAndShow() && SessionAssistant.main.collapsing <= 0, 0.3f);
            if (transporterMain!=null)
            {
                yield return Utils.WaitFor(()=>transporterMain.IsMoved || SessionAssistant.logic.IsPlaying, 0.18f);
            }
            
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;
            AudioAssistant.Shot("Small_Well_Active");
            
            // Fills the candidates once. The loop re-checks each pick because the board can change
            // during the frame waits between spawns.
            FieldAssistant.main.GetSlots(_replaceCondition, ref _allTargetSlots);
            // Capped at five. The count equals the number of loop passes, and each pass removes
            // one slot, so the list never runs out. With three candidates, three passes run; with
            // none, no chip flies.
            int spawnItemsCount = _allTargetSlots.Count >= 5 ? 5 : _allTargetSlots.Count;
            float maxFlyDuration = 0;
            while (spawnItemsCount > 0)
            {
                int randIndex = Random.Range(0, _allTargetSlots.Count);
                Slot targetSlot = _allTargetSlots[randIndex];
                
                // A slot that no longer qualifies is dropped but still uses up a pass, so fewer
                // than five chips may fly.
                if (!_replaceCondition.Invoke(targetSlot))
                {
                    spawnItemsCount--;
                    _allTargetSlots.RemoveAt(randIndex);
                    continue;
                }
                _allTargetSlots.RemoveAt(randIndex);

                
                int spawnId = context.id;
                // The new chip is created at the flowerbed's own slot and position, with the
                // flowerbed's id.
                Chip spawnChip = FieldAssistant.main.GetNewSimpleChip(context.slot.x, context.slot.y, context.transform.position, spawnId, 0, 0, true);
                // Stays on the Particles layer during the flight and is moved back to Default
                // after the swap.
                spawnChip.artRootComponent.SetLayer("Particles");
                spawnChip.LockShuffle = true;
                
                // Starts the flight in a random direction of length 0.5 and returns the flight's
                // duration.
                var flyDuration = AnimationAssistant.main.CollectElemFlyTo(spawnChip.transform, targetSlot.transform.position, (Vector3.up * 0.5f).Rotate2DVec(Random.Range(0, 360)),0.00001f,0.5f,0.9f,1f,true);
                if (maxFlyDuration < flyDuration) maxFlyDuration = flyDuration;
                
                // The target slot stays locked until the swap below.
                targetSlot.locked = true;
                HideTargetChip(targetSlot.GetChip(), flyDuration);
                _spawnTargetTable.Add(targetSlot, spawnChip);

                fruitBoxMiniLogic.AddChip(spawnChip);
                
                spawnItemsCount--;

                yield return _spawnDelay;
            }
            
            // The longest flight began no later than the last frame wait, so waiting this long
            // after the loop lets every flight finish.
            yield return new WaitForSeconds(maxFlyDuration);

            // Hides any chip still in each target slot, puts the flown chip in its place and
            // unlocks the slot.
            foreach (var kvp in _spawnTargetTable)
            {
                Chip k = kvp.Key.GetChip();
                if (k != null)
                {
                    k.HideChip();
                }
                kvp.Key.SetChip(kvp.Value);
                kvp.Value.artRootComponent.SetLayer("Default");
                kvp.Key.locked = false;
            }

            // Iterates over a copy because entries are removed from the dictionary inside the
            // loop. A flown chip is destroyed if its parentSlot no longer holds it, or, when it
            // has no parentSlot, if its prevSlot no longer holds it.
            foreach (var kvp in new List<KeyValuePair<Slot, Chip>>(_spawnTargetTable))
            {
                if (kvp.Value!=null&&kvp.Value.gameObject!=null)
                {
                    if ((kvp.Value.parentSlot != null && kvp.Value.parentSlot.slot.GetChip() != kvp.Value)||(kvp.Value.parentSlot==null&&kvp.Value.prevSlot!=null&&kvp.Value.prevSlot.slot.GetChip()!=kvp.Value))
                    {
                        UnityEngine.Object.Destroy(kvp.Value.gameObject);
                        _spawnTargetTable.Remove(kvp.Key);
                    }
                }
            }
            _allTargetSlots.Clear();
            _spawnTargetTable.Clear();
            context.processParticles.Stop();

            SessionAssistant.main.animate--;
            SessionAssistant.main.matching--;
            
            // The level climbs back to full before hits are accepted again.
            yield return Unfill(context);
            _animating = false;

            SessionAssistant.main.processing--;
          
        }
        
        private void HideTargetChip(Chip chip, float duration)
        {
            if (chip)
            { 
                // Fades the old chip's sprite to transparent over the flight time, starting 0.1
                // seconds late.
                chip.artRoot.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0), duration).SetDelay(0.1f);
            }
        }
        
        private IEnumerator Unfill(Flowerbed context)
        {
            // Runs from the current level up to and including levelSprites.Length, one step every
            // 0.025 seconds. From level 0 with three sprites, it shows sprites 0, 1 and 2, then
            // none at step 3.
            for (int i = context.level; i <= context.levelSprites.Length; i++)
            {
                context.level = i;
                SetFilledSprite(context);
                yield return _unfillDuration;
            }
            // Ends at full level, ready for the next series of hits.
            context.level = context.levelSprites.Length;
        }
        
        private void SetFilledSprite(Flowerbed context)
        {
            // Enables only the sprite whose index equals level. A level outside the array's range
            // leaves all sprites hidden.
            for (int i = 0; i < context.levelSprites.Length; i++)
            {
                if (context.level == i)
                {
                    context.levelSprites[i].enabled = true;
                }
                else
                {
                    context.levelSprites[i].enabled = false;
                }
            }
        }
    }
}
