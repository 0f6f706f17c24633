/*
 * A chip that, once collected, sends lightning to a set of target chips and clears them, then
 * matches around its own slot and destroys itself. Collect picks the path. For most target ids,
 * CollectRoutine gathers every eligible chip of that id, plus WaterNomad chips of that colour, and
 * matches their slots. For ids 21 to 24, CollectBombRoutine turns a random set of berry chips,
 * plus the slot of the given chip, into bombs and explodes them. Both coroutines raise
 * SessionAssistant.main.matching for their whole run and lock the chosen chips. Afterwards they
 * restore the saved LockMatch values and animations. The chip keeps itself in the FieldAssistant
 * cache from Awake until OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.InputModule.Handlers;
using Match3Engine.Abilities;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.ObjectPool;
using UnityEngine;
using Object = System.Object;
using Random = UnityEngine.Random;

namespace Match3Engine
{
    public class RainbowChip : Chip
    {
        /// <summary>
        /// Pause in seconds after each target's lightning and defeat effect, so the charge phase
        /// grows with the target count: 6 targets at 0.1 take about 0.6 s before the activation
        /// event.
        /// </summary>
        public float LightningBornDelay = 0.1f;
        public float LightningLifeTime = 1f;
        public Color LightningColor = Color.white;

        public RainbowChip()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            // The creation sound plays only while the field camera reports the field as shown.
            if (MonoSingleton<FieldCamera>.Instance.IsFieldShown)
            {
                AudioAssistant.Shot("CreateBomb");
            }
            FieldAssistant.main.CacheItem(this);

            // A null or empty SmallWell list leaves the sorting order alone; one or more cached
            // wells start SetOrderLayer.
            List<MonoBehaviour> wells = FieldAssistant.main.GetCachedItems(typeof(SmallWell));
            if (wells != null)
            {
                if (wells.Count > 0)
                {
                    StartCoroutine(SetOrderLayer());
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        protected override bool DoSwap(IHandlerVisitor visitor, Side swapSide)
        {
            // A swap reaches the base only when the animate counter is zero or below. It returns
            // true either way, so the input is treated as consumed even when nothing moves.
            if (SessionAssistant.main.animate <= 0)
            {
                base.DoSwap(visitor, swapSide);
            }
            return true;
        }

        protected override bool DoMatch(MatchInfo info)
        {
            // This path only marks the chip as matching and tells jelly handlers about its slot,
            // once. Repeat calls, or calls after destruction has begun, do nothing. The clearing
            // itself runs through Collect.
            if (matching==false && destroing==false)
            {
                matching = !matching;
                
                EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(parentSlot.slot));
            }
            return true;
        }

        public void Collect(int targetId, Chip chip = null)
        {
            // destroing is set before the coroutine starts, so a second Collect call is ignored.
            // Target ids 21, 22, 23 and 24 go to the bomb routine together with chip; every other
            // id goes to the colour routine, and chip is unused there.
            if (!destroing)
            {
                destroing = !destroing;
                if (targetId != 21 && targetId != 22 && targetId != 23 && targetId != 24)
                {
                    StartCoroutine(CollectRoutine(targetId));
                }
                else
                {
                    StartCoroutine(CollectBombRoutine(targetId, chip));
                }
            }
        }

        public IEnumerator SetOrderLayer()
        {
           // The sorting offset is applied only after the chip has been given a parent slot.
           yield return Utils.WaitFor(() => parentSlot != null, 0.01f);
          
           int additional = 200;
          
           // Adds 200 to the sortingOrder of each direct child of artRoot, so an order of 5
           // becomes 205.
           for (int i = 0; i < artRoot.transform.childCount; i++)
           {
               var sprite = artRoot.transform.GetChild(i).GetComponent<SpriteRenderer>();
               sprite.sortingOrder = sprite.sortingOrder + additional;
           }
        }

        IEnumerator CollectRoutine(int targetId)
        {
            // Held until the matching decrement just before Destroy at the end of the routine.
            SessionAssistant.main.matching++;
            // The slot is read before ParentRemove detaches the chip. Its x and y then act as the
            // origin for the angle sort and as the place of the final near-match.
            var slot = parentSlot.slot;
            ParentRemove();

            int sx = slot.x;
            int sy = slot.y;

            var wait_sound = new WaitForSeconds(0.3f);
            var wait_born = new WaitForSeconds(LightningBornDelay);

            // A snapshot array, so the foreach does not depend on changes to allChips while it
            // runs.
            var allChips = FieldAssistant.main.allChips.ToArray();
            Dictionary<Chip, bool> matchChips = new Dictionary<Chip, bool>();

            List<Slot> slotList = new List<Slot>();
            List<SmoothLightning> lightningList = new List<SmoothLightning>();
            List<ManualPushParticleEffect> defeatList = new List<ManualPushParticleEffect>();

            var prevAnims = new Dictionary<Chip, string>();

            foreach (var item in allChips)
            {
                if (item == null)
                    continue;

                //стаффовые
                if (item.id == targetId && item.GetAbility<IceChestnutAbility>()==null 
                    && item.parentSlot && item.parentSlot.slot && !item.parentSlot.slot.waitChip
                    && !item.parentSlot.slot.GetBlock()  && !item.parentSlot.slot.GetAbility<HoneyAbility>() && !item.parentSlot.slot.GetAbility<BlockAbility>())
                {
                    // Eligible chips have the target id, no IceChestnut, and a slot that is not
                    // waiting and has no block, honey or block ability. Each one's current
                    // LockMatch is saved in matchChips before it is forced true, so the original
                    // value can be put back later.
                    slotList.Add(item.parentSlot.slot);

                    if (!matchChips.ContainsKey(item))
                    {
                        matchChips.Add(item, item.LockMatch);
                    }
                    else
                    {
                        matchChips[item] = item.LockMatch;
                    }

                    item.LockMatch = true;
                }
            }
            //вотертранслейтер
            var allWaterNomad =
                FieldAssistant.main.allChips.FindAll(x => x is WaterNomadChip).ConvertAll(x => x as WaterNomadChip);
            foreach (var item in allWaterNomad)
            {
                if (item == null)
                    continue;

                // WaterNomad chips join when their stage is above zero and their colour equals
                // targetId, under the same slot conditions and the same LockMatch save-and-lock.
                if (item.GetStage() > 0 && item.GetColor() == targetId
                    && item.parentSlot && item.parentSlot.slot && !item.parentSlot.slot.waitChip
                    && !item.parentSlot.slot.GetBlock() && !item.parentSlot.slot.GetAbility<HoneyAbility>() && !item.parentSlot.slot.GetAbility<BlockAbility>())
                {
                    slotList.Add(item.parentSlot.slot);
                    if (!matchChips.ContainsKey(item))
                    {
                        matchChips.Add(item, item.LockMatch);
                    }
                    else
                    {
                        matchChips[item] = item.LockMatch;
                    }

                    item.LockMatch = true;
                }
            }

            // Sorts targets by their unsigned angle from straight up around the rainbow's slot,
            // largest first. A slot directly below (180°) comes before one to the side (90°),
            // which comes before one directly above (0°). Left and right at equal angles compare
            // the same. Because the difference is cast to int, angles less than one degree apart
            // also compare equal.
            slotList.Sort((a, b) => (int) (Vector2.Angle(Vector2.up, new Vector2(b.x - sx, b.y - sy)) -
                                           Vector2.Angle(Vector2.up, new Vector2(a.x - sx, a.y - sy))));
            
            // The rainbow's art moves to the Particles layer at order 2 for its appear animation
            // and the lightning phase.
            artRootComponent.SetLayer("Particles");
            artRootComponent.SetOrderLayer(2);
            animations.PlayAppearAnimation(animController);
            yield return new WaitForSeconds(0.4f);

            foreach (var item in slotList)
            {
                // Each target chip's running animation name is stored, or null if none is playing,
                // so it can be resumed or stopped once the targets are matched. RainbowDefeat
                // plays only on chips whose Animation has that clip.
                var anim = !item.GetChip() ? null : item.GetChip().animController;
                if (anim)
                {
                    if (!prevAnims.ContainsKey(item.GetChip()))
                    {
                        prevAnims.Add(item.GetChip(), !anim.isPlaying ? null : Utils.GetCurrAnimationName(anim));
                    }
                    else
                    {
                        prevAnims[item.GetChip()] = !anim.isPlaying ? null : Utils.GetCurrAnimationName(anim);
                    }

                    if (anim.GetClip("RainbowDefeat") != null)
                    {
                        anim.Play("RainbowDefeat");
                    }
                }
                
                AudioAssistant.Shot("TileCharge");
                
                SmoothLightning.Create(transform, item.transform);
                // Defeat effects are kept in defeatList and pushed back to the pool under the same
                // key after the crush sound.
                var defeatEffect=SessionAssistant.main.Pool.Pop<ManualPushParticleEffect>("ChipDefeatEffect",
                    new ManualPushParticleEffect.Memento()
                    {
                        position = item.transform.position,
                        rotation = Quaternion.identity
                    });
                defeatList.Add(defeatEffect);
                yield return wait_born;
            }

            // Handlers receive the whole sorted target list only after every lightning has been
            // spawned.
            EventManager.Notify<IRainbowHandler>(x => x.OnRainbowActivation(slot, slotList));
            SessionAssistant.logic.CollectEnergy<RainbowChip>(1,this);

            //tutorial (after target in list)
            SessionAssistant.logic.Collect(new CollectItemData()
            {
                id = 25,
                bornPos = transform.position,
                item = transform,
                simple = true
            });
            
            yield return wait_sound;

            SessionAssistant.main.Pool.Pop<AutoPushParticleEffect>("Rainbow_Boom_small",
                new AutoPushParticleEffect.Memento()
                {
                    position = transform.position,
                    rotation = Quaternion.identity
                });
            yield return new WaitForSeconds(0.4f);
            AudioAssistant.Shot("RainbowCrush");
            
            foreach (var item in defeatList)
            {
                SessionAssistant.main.Pool.Push("ChipDefeatEffect",item);
            }


            // The saved LockMatch values are restored before the slots are matched, so
            // ProcessMatch sees each chip's lock state from before the rainbow took it.
            foreach (var a in matchChips)
            {
                if (a.Key != null)
                {
                    a.Key.LockMatch = a.Value;
                }
            }

            foreach (var item in slotList)
            {
                item.ProcessMatch(new MatchInfo(true));
            }

            // Chips that survived and are not being destroyed get their earlier animation back, or
            // are stopped if none was playing.
            foreach (var b in prevAnims)
            {
                if (b.Key && !b.Key.IsDestroing)
                {
                    if (string.IsNullOrEmpty(b.Value))
                    {
                        b.Key.GetComponent<Animation>().Stop();
                    }
                    else
                    {
                        b.Key.GetComponent<Animation>().Play(b.Value);
                    }
                }
            }

            if (slot.GetSteelPlate() != null)
            {
                slot.GetSteelPlate().OnExplode();
            }

            // After the targets are cleared, the rainbow's own slot gets a steel-plate explosion
            // if it has one, then a near-match with the rainbow's id.
            slot.ProcessMatchNear(id);

            EventManager.Notify<IRainbowHandler>(x => x.OnRainbow(false, slot));
            EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(slot));

            // The counter is released before Destroy, so the field is no longer held once the
            // rainbow's object goes away.
            SessionAssistant.main.matching--;
            UnityEngine.Object.Destroy(gameObject);
        }

        IEnumerator CollectBombRoutine(int targetId, Chip chip)
        {
            // Follows the same steps as CollectRoutine, but targets become bombs and are exploded
            // one after another instead of matched.
            SessionAssistant.main.matching++;

            var slot = parentSlot.slot;
            ParentRemove();

            int sx = slot.x;
            int sy = slot.y;

            var wait_sound = new WaitForSeconds(0.3f);
            var wait_born = new WaitForSeconds(LightningBornDelay);
            var wait_bomb = new WaitForSeconds(0.05f);

            var allChips = FieldAssistant.main.allChips.ToArray();
            Dictionary<Chip, bool> matchChips = new Dictionary<Chip, bool>();

            List<Slot> slotList = new List<Slot>();
            List<SmoothLightning> lightningList = new List<SmoothLightning>();
            List<ManualPushParticleEffect> defeatList = new List<ManualPushParticleEffect>();

            var prevAnims = new Dictionary<Chip, string>();

            // Every task target id of the collect level logic goes into ignoreList. The bomb
            // colour is then whatever id GetMaxCountId returns for that list.
            var collectLogic = SessionAssistant.logic as CollectLevelLogic;

            // targetId 21 to 24 maps to index 0 to 3 in the bomb min and max tables. For example,
            // 23 uses index 2.
            int bombNumber = targetId - 21;
            int minBomb = Constants.MIN_BOMB_PLUS_RAINOW_AMOUNT[bombNumber];
            int maxBomb = Constants.MAX_BOMB_PLUS_RAINOW_AMOUNT[bombNumber];

            // Random.Range with ints excludes the upper bound, so the +1 makes maxBomb reachable:
            // min 2 and max 4 yield 2, 3 or 4.
            int bombsAmount = UnityEngine.Random.Range(minBomb, maxBomb + 1);

            List<int> ignoreList = new List<int>();

            for (int j = 0; j < collectLogic.TaskList.Count; j++)
            {
                ignoreList.Add(collectLogic.TaskList[j].TargetId);
            }

            int targetColorId = FieldAssistant.main.GetMaxCountId(ignoreList);

            foreach (var item in allChips)
            {
                if (item == null)
                    continue;

                //tricky properties of bomb, match and no match index chips
                if (item.id == targetColorId && item.GetAbility<IceAbility>()==null && item.GetAbility<IceChestnutAbility>() == null
                    && item.parentSlot && item.parentSlot.slot && !item.parentSlot.slot.waitChip
                    && !item.parentSlot.slot.GetBlock() && !item.parentSlot.slot.GetAbility<HoneyAbility>() && !item.parentSlot.slot.GetAbility<BlockAbility>()
                    && item.GetAbility<LockAbility>() == null && item.chipType == BERRY_CHIP_TYPE && !item.matching && !item.collapseToPowerup)
                {
                    // Beyond the colour routine's checks, a chip here must have no Ice or Lock
                    // ability and be BERRY_CHIP_TYPE. It must also not be matching already or
                    // collapsing into a powerup.
                    slotList.Add(item.parentSlot.slot);

                    if (!matchChips.ContainsKey(item))
                    {
                        matchChips.Add(item, item.LockMatch);
                    }
                    else
                    {
                        matchChips[item] = item.LockMatch;
                    }

                    item.LockMatch = true;
                }
            }


            artRootComponent.SetLayer("Particles");
            artRootComponent.SetOrderLayer(2);
            animations.PlayAppearAnimation(animController);
            yield return new  WaitForSeconds(0.4f);
            
            // Picks bombsAmount random candidate slots, then appends the slot of chip. The list
            // can therefore hold up to bombsAmount + 1 slots.
            slotList = GetRandomListFromAnother(slotList, bombsAmount);
            slotList.Add(chip.parentSlot.slot);
            
            slotList.Sort((a, b) => (int) (Vector2.Angle(Vector2.up, new Vector2(b.x - sx, b.y - sy)) -
                                           Vector2.Angle(Vector2.up, new Vector2(a.x - sx, a.y - sy))));
            
            foreach (var item in slotList)
            {
                // Empty slots get no bomb and no lightning, so lightningList entries follow only
                // the filled slots.
                if (item.GetChip() == null)
                    continue;

                Bomb bomb = FieldAssistant.main.GetNewBombByRadius(item.transform.position, targetId - 21);
                bomb.IsExplosionOnce = true;

                // Only the bomb placed on chip's own slot counts toward energy; all the others set
                // isIgnoreEnergy.
                if (chip != null && chip.parentSlot != null && item == chip.parentSlot.slot)
                {
                    bomb.isIgnoreEnergy = false;
                }
                else
                {
                    bomb.isIgnoreEnergy = true;
                }

                // Other occupants are matched away, while chip itself is destroyed directly. The
                // new bomb then takes the slot and the slot is unlocked.
                if (item.GetChip() != chip)
                {
                    item.GetChip().OnMatch(new MatchInfo(false));
                }
                else
                {
                    UnityEngine.Object.Destroy(item.GetChip().gameObject);
                }

                item.SetChip(bomb);

                item.locked = false;
                
                // By this point GetChip returns the new bomb, so the saved and replayed animation
                // belongs to the bomb.
                var anim = !item.GetChip() ? null : item.GetChip().animController;
                if (anim)
                {
                    if (!prevAnims.ContainsKey(item.GetChip()))
                    {
                        prevAnims.Add(item.GetChip(), !anim.isPlaying ? null : Utils.GetCurrAnimationName(anim));
                    }
                    else
                    {
                        prevAnims[item.GetChip()] = !anim.isPlaying ? null : Utils.GetCurrAnimationName(anim);
                    }

                    if (anim.GetClip("RainbowDefeat") != null)
                    {
                        anim.Play("RainbowDefeat");
                    }
                }

                AudioAssistant.Shot("TileCharge");

                var lightning=SmoothLightning.Create(transform, item.transform);
                lightningList.Add(lightning);
                var defeatEffect=SessionAssistant.main.Pool.Pop<ManualPushParticleEffect>("ChipDefeatEffect",
                    new ManualPushParticleEffect.Memento()
                    {
                        position = item.transform.position,
                        rotation = Quaternion.identity
                    });
                defeatList.Add(defeatEffect);
                yield return wait_born;
            }

            EventManager.Notify<IRainbowHandler>(x => x.OnRainbowActivation(slot, slotList));
            SessionAssistant.logic.CollectEnergy<RainbowChip>(1,this);

            //tutorial (after target in list)
            SessionAssistant.logic.Collect(new CollectItemData()
            {
                id = 25,
                bornPos = transform.position,
                item = transform,
                simple = true
            });
            
            yield return wait_sound;

            SessionAssistant.main.Pool.Pop<AutoPushParticleEffect>("Rainbow_Boom_small",
                new AutoPushParticleEffect.Memento()
                {
                    position = transform.position,
                    rotation = Quaternion.identity
                });
            yield return new WaitForSeconds(0.4f);
            AudioAssistant.Shot("RainbowCrush");
            
            foreach (var item in defeatList)
            {
                SessionAssistant.main.Pool.Push("ChipDefeatEffect",item);
            }

            foreach (var a in matchChips)
            {
                if (a.Key != null)
                {
                    a.Key.LockMatch = a.Value;
                }
            }

            // Bombs go off one by one 0.05 seconds apart. Each lightning is destroyed once;
            // lightningList may be shorter than slotList.
            for(int i=0;i<slotList.Count;i++)
            {
                if(slotList[i].GetChip()!=null)
                {
                    slotList[i].GetChip().OnExplode(new ExplosionInfo());
                }
                // Because lightningList skips empty slots, lightning i is not always the one drawn
                // to slotList[i]. The bounds check keeps the index inside the list.
                if(i < lightningList.Count && lightningList[i] != null)
                {
                    Destroy(lightningList[i].gameObject);
                }
                yield return wait_bomb;
            }

            foreach (var a in prevAnims)
            {
                if (a.Key && !a.Key.IsDestroing)
                {
                    if (string.IsNullOrEmpty(a.Value))
                    {
                        a.Key.GetComponent<Animation>().Stop();
                    }
                    else
                    {
                        a.Key.GetComponent<Animation>().Play(a.Value);
                    }
                }

            }

            if (slot.GetSteelPlate() != null)
            {
                slot.GetSteelPlate().OnExplode();
            }

            slot.ProcessMatchNear(id);

            EventManager.Notify<IRainbowHandler>(x => x.OnRainbow(false, slot));
            EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(slot));
            
            SessionAssistant.main.matching--;
            UnityEngine.Object.Destroy(gameObject);
            yield return null;
        }

        /// <summary>
        /// When size is at least the list length, the same list instance is returned untouched.
        /// Otherwise size items are drawn without repeats, and each is removed from baseList, so
        /// the caller's list shrinks. With 6 slots and size 2, 2 are returned and 4 remain. A size
        /// of zero or less returns an empty list.
        /// </summary>
        private List<T> GetRandomListFromAnother<T>(List<T> baseList, int size)
        {
            if (size >= baseList.Count)
            {
                return baseList;
            }

            List<T> list = new List<T>();
            
            for (int i = 0; i < size; i++)
            {
                T item = baseList[UnityEngine.Random.Range(0, baseList.Count)];
                list.Add(item);
                baseList.Remove(item);
            }

            return list;
        }
    }
}
