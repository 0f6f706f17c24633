/*
 * Records level statistics into a DTOCollect while the level runs: destroyed chips by id, bomb
 * combinations by radius pair, and mixed rainbows. Each handler returns early once the level logic
 * reports it is finished. Only entries that already exist in the DTO's dictionaries are
 * incremented. StartLevel creates the DTO and has to run before any event arrives.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3Engine
{
    public class TrackCollectTaskLogic :  CoreTaskLogic, Core.EventSystem.IRainbowHandler, Core.EventSystem.IBombDestroyHandler, Core.EventSystem.IChipEventHandler
    {
        /// <summary>
        /// Priority this task logic receives from its constructor.
        /// </summary>
        private const int DEFAULT_PRIOR = 50;

        private DTOCollect data;

        public TrackCollectTaskLogic()
        {
            Prior = DEFAULT_PRIOR;
        }

        public override void StartLevel()
        {
            data = new DTOCollect();
        }

        public void OnBomb(int radius)
        {
        }

        /// <summary>
        /// Only mix explosions are tallied; other explosion types and null are ignored.
        /// </summary>
        public void OnBomb(int radius, Explosions.IExplosion explosion, Slot slot)
        {
            if (SessionAssistant.logic.IsFinished) return;

            if (explosion == null)
            {
                return;
            }
            if (explosion is Explosions.MixExplosion)
            {
                Explosions.MixExplosion mix = (Explosions.MixExplosion)explosion;
                
                int firstRadius = mix.GetExplosionRadius().radiusA;
                int secondRadius = mix.GetExplosionRadius().radiusB;
                // Unequal radii are counted under both orderings, so radii 2 and 3 increment (2,3)
                // and (3,2) when each is present; equal radii 2 and 2 increment the single (2,2)
                // entry once.
                if (firstRadius != secondRadius)
                {
                    DTOCollect.MixPair pair1 = new DTOCollect.MixPair() { pair1 = firstRadius, pair2 = secondRadius };
                    DTOCollect.MixPair pair2 = new DTOCollect.MixPair() { pair1 = secondRadius, pair2 = firstRadius };
                    if (data.mixBomb.ContainsKey(pair1))
                    {
                        data.mixBomb[pair1]++;
                    }
                    if (data.mixBomb.ContainsKey(pair2))
                    {
                        data.mixBomb[pair2]++;
                    }
                }
                else
                {

                    DTOCollect.MixPair pair1 = new DTOCollect.MixPair() { pair1 = firstRadius, pair2 = secondRadius };
                    if (data.mixBomb.ContainsKey(pair1))
                    {
                        data.mixBomb[pair1]++;
                    }
                }
            }

        }


        public void OnCreated(Chip chip)
        {

        }

        public void OnDestroyed(Chip chip)
        {
            if (SessionAssistant.logic.IsFinished) return;

            // Uses Unity's overloaded bool test, which treats a destroyed chip as false.
            if (!chip) return;            

            // A chip id can be counted in both the tile and bomb dictionaries when both hold it.
            if (data.tilesCollected.ContainsKey(chip.id))
            {
                data.tilesCollected[chip.id]++;
            }
            if (data.bombsCollected.ContainsKey(chip.id))
            {
                data.bombsCollected[chip.id]++;
            }
        }

        public void OnRainbow(Slot slot)
        {

        }

        public void OnRainbow(bool isMix, Slot slot)
        {
            if (SessionAssistant.logic.IsFinished) return;

            // Rainbow activations that are not mixes are not counted.
            if (isMix)
            {
                data.rainbowsMixed++;
            }

        }

        public void OnRainbowActivation(Slot slot, List<Slot> activatedSlots)
        {
            
        }

        public override void EndSession()
        {
            base.EndSession();
            // Unregisters from the event system after the base session end runs.
            Core.EventSystem.EventManager.RemoveHandler(this);
        }
    }
}
