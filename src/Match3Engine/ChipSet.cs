/*
 * Exposes one process-wide chip pool through static methods that forward to a swappable IChipset,
 * created lazily with WeightCustomChipset as the default. Besides forwarding, it relays chip
 * creation and destruction: board counts are passed on only when the current implementation is a
 * CountWeightChipset, and every IChipEventHandler registered with EventManager is then notified.
 */
using Match3Engine;

namespace Match3Engine
{
    public class ChipSet
    {
        private Match3Engine.Core.Chipset.IChipset _chipsetImpl;
        /// <summary>
        /// Built on first access through Instance and set back to null by Clear.
        /// </summary>
        private static ChipSet _instance;

        private ChipSet()
        {
            _chipsetImpl = new Match3Engine.Core.Chipset.WeightCustomChipset();
        }

        /// <summary>
        /// Creates the ChipSet on first use, so every static method works without any setup call.
        /// </summary>
        private static ChipSet Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ChipSet();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Replaces the implementation without copying chips from the old one, so chips added
        /// before the swap are not carried over.
        /// </summary>
        public static void SetChipset(Match3Engine.Core.Chipset.IChipset chipset)
        {
            Instance._chipsetImpl = chipset;
        }

        public static Match3Engine.Core.Chipset.IChipset GetChipset()
        {
            return Instance._chipsetImpl;
        }

        public static void AddChip(int num, int probability)
        {
            Instance._chipsetImpl.AddChip(num, probability);
        }

        public static void AddExtraChip(int num, int probability)
        {
            Instance._chipsetImpl.AddExtraChip(num, probability);
        }

        public static void RemoveChip(int num)
        {
            Instance._chipsetImpl.RemoveChip(num);
        }

        public static bool HasChip(int num)
        {
            return Instance._chipsetImpl.HasChip(num);
        }

        public static float GetProbability(int num)
        {
            return Instance._chipsetImpl.GetProbability(num);
        }

        public static void SetProbability(int num, float probability)
        {
            Instance._chipsetImpl.SetProbability(num, probability);
        }

        /// <summary>
        /// Empties the current implementation and then drops the instance, so the next call builds
        /// a new ChipSet with a fresh WeightCustomChipset; an implementation chosen through
        /// SetChipset is not kept.
        /// </summary>
        public static void Clear()
        {
            Instance._chipsetImpl.Clear();
            _instance = null;
        }

        public static int GetRandomChipId()
        {
            return Instance._chipsetImpl.GetRandomChipId();
        }

        public static int GetRandomSimpleChipId()
        {
            return Instance._chipsetImpl.GetRandomSimpleChipId();
        }

        /// <summary>
        /// Implementations other than CountWeightChipset get no count update, only the notification
        /// that follows.
        /// </summary>
        public static void OnCreate(Chip chip)
        {
            if (Instance._chipsetImpl is Match3Engine.Core.Chipset.CountWeightChipset c)
            {
                c.OnCreate(chip.id);
            }

            Match3Engine.Core.EventSystem.EventManager.Notify<Match3Engine.Core.EventSystem.IChipEventHandler>(x => { x.OnCreated(chip); });
        }

        public static void OnDestroy(Chip chip)
        {
            if (Instance._chipsetImpl is Match3Engine.Core.Chipset.CountWeightChipset c)
            {
                c.OnDestroy(chip.id);
            }

            Match3Engine.Core.EventSystem.EventManager.Notify<Match3Engine.Core.EventSystem.IChipEventHandler>(x => { x.OnDestroyed(chip); });
        }
    }
}
