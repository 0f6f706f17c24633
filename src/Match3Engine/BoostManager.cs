/*
 * Handles two board effects as coroutines on one scene instance: combining two powerups of the
 * same kind, and converting randomly chosen chips into a given chip id by flying new chips in from
 * given start points. The static entry points do nothing, or return false, when no instance
 * exists, and otherwise start a routine on it. Every routine raises SessionAssistant.main.matching
 * for its whole run and lowers it at the end, and the rainbow mix also raises animate, so those
 * counters stay up while chips fly or explode. Both convert routines share one flow: pick slots,
 * spawn and fly new chips, fade the old ones, then swap the new chips into the slots.
 */
using DG.Tweening;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.Explosions;
using Match3Engine.Extension;
using Match3Engine.ObjectPool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class BoostManager : MonoSingleton<BoostManager>
    {

        public Color ConvertChipLightColor;

        public BoostManager()
        {
        }

        protected override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// Returns true only when a and b share a Rainbow or Bomb powerup and a combined effect was
        /// started; any other pair, or a missing instance, returns false and leaves both chips
        /// untouched.
        /// </summary>
        public static bool MixPowerups(Chip a, Chip b)
        {
            if (Instance == null)
            {
                return false;
            }
            if (a.powerup == b.powerup)
            {
                if (a.powerup == Chip.PowerupType.Rainbow)
                {
                    Instance.StartCoroutine(Instance.RainbowMixExposionRoutine(a, b));
                    return true;
                }
                if (a.powerup == Chip.PowerupType.Bomb)
                {
                    // The casts assume that chips with the Bomb powerup are Bomb instances; any
                    // other type throws InvalidCastException here.
                    Bomb bomb = (Bomb)a;
                    Bomb bomb2 = (Bomb)b;
                    LevelLogic logic = SessionAssistant.logic;
                    // b is collected as an energy effect that starts from its current position,
                    // before it is hidden below.
                    CollectItemData data = new CollectItemData();
                    data.id = b.id;
                    data.item = b.transform;
                    data.bornPos = b.transform.position;
                    data.prefabName = "EnergyCollectEffect";
                    logic.Collect(data);

                    // The absolute grid offsets are taken before b's slot is handed to a, so they
                    // reflect the original positions; bombs at (2,3) and (3,3) give 1 and 0.
                    int deltaX = Mathf.Abs(a.parentSlot.slot.x - b.parentSlot.slot.x);
                    int deltaY = Mathf.Abs(a.parentSlot.slot.y - b.parentSlot.slot.y);

                    // a takes over b's slot and b is hidden, so the merged bomb sits where b was.
                    b.parentSlot.SetChip(a);

                    b.HideChip();

                    IExplosion explosion = Constants.GetBombExplosion(bomb.Radius, bomb2.Radius, deltaX, deltaY);
                    // The combined energy is written onto a before Attack is called.
                    bomb.Energy = GetEnerge(bomb, bomb2);

                    bomb.SetExplosion(explosion);
                    bomb.Attack(true);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Equal radii double a's energy and scale it by 1.6, so 10 gives round(32) = 32; unequal
        /// radii add both energies and scale by 1.4, so 10 and 15 give round(35) = 35.
        /// </summary>
        private static int GetEnerge(Bomb a, Bomb b)
        {
            if (a.Radius == b.Radius)
            {
                return Mathf.RoundToInt(a.Energy * 2 * 1.6f);
            }
            else
            {
                return Mathf.RoundToInt((a.Energy + b.Energy) * 1.4f);
            }
        }

        /// <summary>
        /// The routine runs on the instance, so Unity stops it if that object is destroyed or
        /// deactivated.
        /// </summary>
        public static void ApplyChipConvert(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            if (Instance != null)
            {
                Instance.StartCoroutine(Instance.ChipConvertRoutine(pos, centerX, centerY, chipId, pointsCount));
            }
        }

        /// <summary>
        /// Same as ApplyChipConvert but starts the Well variant, which skips chips sharing a Well
        /// id and converts no more slots than pos has entries.
        /// </summary>
        public static void ApplyChipConvertWell(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            if (Instance != null)
            {
                Instance.StartCoroutine(Instance.ChipConvertRoutineWell(pos, centerX, centerY, chipId, pointsCount));
            }
        }


        /// <summary>
        /// Picks up to pointsCount distinct plain, replaceable, non-collection chips and flies
        /// chipId chips from pos onto them. pos needs at least pointsCount entries, one per picked
        /// slot in order.
        /// </summary>
        protected IEnumerator ChipConvertRoutine(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            // A missing center slot ends the routine before matching is raised, so no counter is
            // left unbalanced.
            Slot center = FieldAssistant.main.GetSlot(centerX, centerY);
            if (center == null)
            {
                yield break;
            }
            Dictionary<Slot, Chip> usedSlots = (new Dictionary<Slot, Chip>());
            List<GameObject> particles = new List<GameObject>();

            List<int> ids = new List<int>();
            foreach (Flowerbed flowerbed in FieldAssistant.main.GetCachedItems(typeof(Flowerbed)))
            {
                if (!ids.Contains(flowerbed.id))
                {
                    ids.Add(flowerbed.id);
                }
            }


            int counter = 0;
            int index = 0;
            Slot slot = null;
            // The loop stops early when no qualifying slot remains, so fewer than pointsCount
            // slots can be picked; checking usedSlots in the filter keeps every pick distinct.
            while (index < pointsCount)
            {
                // A candidate must be unused, hold a chip without a powerup, be replaceable by the
                // level logic and not be a collection item.
                slot = FieldAssistant.main.GetRandomSlotToReplaceChip(true, (s) => !usedSlots.ContainsKey(s) && s.GetChip() != null && s.GetChip().powerup == Chip.PowerupType.None && SessionAssistant.logic.CanReplaceItem(s.GetChip().id) && NonCollectionItem(s.GetChip()), false);
                if (slot != null)
                {
                    Chip chip = slot.GetChip();
                    if (chip && NonCollectionItem(chip))
                    {
                        usedSlots.Add(slot, null);
                        index++;
                    }
                }
                else
                {
                    break;
                }
            }

            // Raised before any chip moves and lowered only after the final short wait, so
            // matching brackets the whole animation.
            SessionAssistant.main.matching++;

            counter = 0;

            // The keys are copied because the loop writes dictionary values, and changing
            // usedSlots while enumerating it directly would throw.
            List<Slot> keys = new List<Slot>(usedSlots.Keys);

            foreach (Slot s in keys)
            {
                // Each new chip is created for the slot's coordinates but placed at its start
                // transform, and it enters the slot only in the final swap loop.
                usedSlots[s] = FieldAssistant.main.GetNewSimpleChip(s.x, s.y, pos[counter++].position, chipId, 0, 0, true);
                SpriteRenderer renderer = usedSlots[s].GetComponentInChildren<SpriteRenderer>();
                // Lifts the flying chip 50 sorting orders above the board; the swap loop undoes
                // this with the matching subtraction.
                renderer.sortingOrder += 50;

                GameObject particle = ContentAssistant.main.GetItem("FlyParticle");
                particle.transform.SetParent(usedSlots[s].transform, false);
                particles.Add(particle);
            }

            // The wait below uses the longest flight time returned for any chip, and each flight
            // gets a random initial direction of length 0.5.
            float maxDuration = 0f;
            foreach (var pair in usedSlots)
            {
                float timeSetted = AnimationAssistant.main.CollectElemFlyTo(pair.Value.transform, pair.Key.transform.position, Match3Engine.Utils.Rotate2DVec(Vector3.up * 0.5f, Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 0.7f, false, 8);
                if (timeSetted > maxDuration)
                {
                    maxDuration = timeSetted;
                }
            }

            // Fading starts 0.2 s before the longest flight ends, so a 1.0 s flight starts the
            // fade at 0.8 s.
            yield return new WaitForSeconds(maxDuration - 0.2f);

            foreach (var pair in usedSlots)
            {
                Chip chip = pair.Key.GetChip();
                if (chip != null)
                {
                    // Each old chip fades to clear over 0.4 s and hides itself when the fade
                    // completes, if it still exists.
                    chip.GetComponentInChildren<SpriteRenderer>().DOColor(Color.clear, 0.4f).OnComplete(() =>
                    {
                        if (chip != null)
                        {
                            chip.HideChip();
                        }
                    });
                }
            }
            

            // 0.3 s is shorter than the 0.4 s fade, so the swap below runs just before the fades
            // finish and hides the old chips directly.
            yield return new WaitForSeconds(0.3f);
            foreach (GameObject particle in particles)
            {
                Destroy(particle.gameObject);
            }

            foreach (var pair in usedSlots)
            {
                Chip chip = pair.Key.GetChip();
                if (chip != null)
                {
                    chip.HideChip();
                }
                // The new chip replaces the old one in the slot.
                pair.Key.SetChip(pair.Value);
                SpriteRenderer renderer = pair.Value.GetComponentInChildren<SpriteRenderer>();
                renderer.sortingOrder -= 50;
            }
            yield return new WaitForSeconds(0.1f);
            SessionAssistant.main.matching--;
        }

        /// <summary>
        /// True when the level logic does not treat the chip's id as a collection item.
        /// </summary>
        bool NonCollectionItem(Chip chip)
        {
            return !SessionAssistant.logic.CollectionItem(chip.id);
        }

        /// <summary>
        /// Same flow as ChipConvertRoutine, but picks come from GetRandomSlot with two predicates,
        /// picks without a start position are dropped, and the final hold is 0.5 s.
        /// </summary>
        protected IEnumerator ChipConvertRoutineWell(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            Slot center = FieldAssistant.main.GetSlot(centerX, centerY);
            if (center == null)
            {
                yield break;
            }
            Dictionary<Slot, Chip> usedSlots = (new Dictionary<Slot, Chip>());

            List<GameObject> particles = new List<GameObject>();

            List<int> ids = new List<int>();
            // Collects the distinct ids of every cached Well; chips with any of these ids are
            // never picked.
            foreach (Well well in FieldAssistant.main.GetCachedItems(typeof(Well)))
            {
                if (!ids.Contains(well.id))
                {
                    ids.Add(well.id);
                }
            }
            int counter = 0;
            int index = 0;
            Slot slot = null;
            while (index < pointsCount)
            {

                // The first predicate requires an unused slot whose chip id matches no Well id,
                // and the second requires SessionAssistant to allow replacing that chip.
                slot = FieldAssistant.main.GetRandomSlot(
                        (s) => !usedSlots.ContainsKey(s) && s.GetChip() != null &&
                        ids.IndexOf(s.GetChip().id) == -1,
                        (s) => SessionAssistant.CanReplaceChip(s, true)
                    );
                if (slot != null)
                {
                    Chip chip = slot.GetChip();
                    if (chip)
                    {
                        usedSlots.Add(slot, null);
                        index++;
                    }
                }
                else
                {
                    break;
                }
            }
            SessionAssistant.main.matching++;
            counter = 0;
            List<Slot> keys = new List<Slot>(usedSlots.Keys);
            Debug.Log(pos.Length);

            foreach (Slot s in keys)
            {
                // Picks beyond pos.Length are removed from usedSlots, so 5 picks with 3 positions
                // convert only 3 slots; removal during the loop works because keys is a separate
                // list.
                if (counter < pos.Length)
                {
                    Debug.Log(pos[counter].position);
                    usedSlots[s] = FieldAssistant.main.GetNewSimpleChip(s.x, s.y, pos[counter].position, chipId, 0, 0, true);
                    SpriteRenderer renderer = usedSlots[s].GetComponentInChildren<SpriteRenderer>();
                    renderer.sortingOrder += 50;

                    GameObject particle = ContentAssistant.main.GetItem("FlyParticle");
                    particle.transform.SetParent(usedSlots[s].transform, false);
                    particles.Add(particle);

                    counter++;
                }
                else
                {
                    usedSlots.Remove(s);
                }
            }

            float maxDuration = 0f;
            foreach (var pair in usedSlots)
            {
                float timeSetted = AnimationAssistant.main.CollectElemFlyTo(pair.Value.transform, pair.Key.transform.position, Match3Engine.Utils.Rotate2DVec(Vector3.up * 0.5f, Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 0.7f, false, 8);
                if (timeSetted > maxDuration)
                {
                    maxDuration = timeSetted;
                }
            }

            yield return new WaitForSeconds(maxDuration - 0.2f);
            // Unlike the other routine, the fade has no completion callback, and the old chips are
            // hidden only in the swap loop.
            foreach (var pair in usedSlots)
            {
                if (pair.Key.GetChip())
                {
                    pair.Key.GetChip().GetComponentInChildren<SpriteRenderer>().DOColor(Color.clear, 0.4f);
                }
            }

            yield return new WaitForSeconds(0.3f);
            foreach (GameObject particle in particles)
            {
                Destroy(particle.gameObject);
            }

            foreach (var pair in usedSlots)
            {
                if (pair.Key.GetChip())
                {
                    pair.Key.GetChip().HideChip();
                }
                pair.Key.SetChip(pair.Value);
                SpriteRenderer renderer = pair.Value.GetComponentInChildren<SpriteRenderer>();
                renderer.sortingOrder -= 50;
            }
            yield return new WaitForSeconds(0.5f);
            SessionAssistant.main.matching--;
        }

        /// <summary>
        /// Explodes every slot on the field outward from the two rainbows, reports the mix through
        /// events and collections, then destroys both chips.
        /// </summary>
        protected IEnumerator RainbowMixExposionRoutine(Chip a, Chip b)
        {

            Slot slotA = a.parentSlot.slot;
            Slot slotB = b.parentSlot.slot;
            // Integer division truncates the midpoint, so x values 3 and 4 give 3, not 3.5.
            Vector2 center = new Vector2((slotA.x + slotB.x) / 2, (slotA.y + slotB.y) / 2);


            List<Slot> slots = new List<Slot>(FieldAssistant.main.allSlots);
            // Slots are sorted by squared distance to the midpoint, so the nearest slots explode
            // first and the blast spreads outward.
            slots.Sort((sA, sB) =>
            (int)(Mathf.Pow(sA.x - center.x, 2) + Mathf.Pow(sA.y - center.y, 2) -
            (Mathf.Pow(sB.x - center.x, 2) + Mathf.Pow(sB.y - center.y, 2))));

            // EventCount is only increased here, while animate and matching are lowered again at
            // the end.
            SessionAssistant.EventCount++;
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;

            AudioAssistant.Shot(Constants.BombCrushSounds[3]);
            SessionAssistant.main.Pool.Pop<AutoPushParticleEffect>("Rainbow_Boom", new AutoPushParticleEffect.Memento()
            {
                position = slotB.transform.position,
                rotation = Quaternion.identity
            });

            EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(slotA));
            EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(slotB));

            int count = 0;
            // Every slot is exploded with Fire, and the routine yields one frame whenever count
            // passes 10, so 11 slots explode per frame.
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].ProcessExplode(new ExplosionInfo(Explosion.Fire));
                if (++count > 10)
                {
                    count = 0;
                    yield return 0;
                }
            }
            SessionAssistant.logic.Collect(new CollectItemData()
            {
                id = 25,
                bornPos = a.transform.position,
                item = b.transform,
                simple = true,
            });

            SessionAssistant.logic.Collect(new CollectItemData()
            {
                id = 25,
                bornPos = a.transform.position,
                item = b.transform,
                simple = true,
            });
            EventManager.Notify<IRainbowHandler>(x => x.OnRainbow(true, slotB));

            Destroy(a.gameObject);
            Destroy(b.gameObject);

            // The 0.3 s pause comes between the chips' destruction and the block-destroy
            // notifications for both slots.
            yield return new WaitForSeconds(0.3f);

            EventManager.Notify<IBlockDestroyEventHandler>(n => n.OnBlockDestroy(a.parentSlot.slot));
            EventManager.Notify<IBlockDestroyEventHandler>(n => n.OnBlockDestroy(b.parentSlot.slot));

            SessionAssistant.main.animate--;
            SessionAssistant.main.matching--;
        }

    }
}
