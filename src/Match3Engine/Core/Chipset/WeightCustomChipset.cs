/*
 * Chip pool that turns integer weights into cumulative chance borders and draws with
 * UnityEngine.Random.value. Every change to the lists or weights calls Update to rebuild the
 * borders: regular weights are normalized so the last border reaches 1, while each extra weight is
 * read as a percentage and the extras are stacked in ascending weight order. A full draw first
 * tests the value against the extras' borders and, if none is reached, draws a fresh value for the
 * regular chips.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.Core.Chipset
{
    public class WeightCustomChipset : IChipset
    {
        private class ChipsetItem
        {
            public int num;
            public int weight;
            /// <summary>
            /// Upper end of this chip's slice of the range; a draw returns the first chip whose
            /// border is at least the drawn value.
            /// </summary>
            public float chanceBorder;
        }

        private List<ChipsetItem> _chips;
        private List<ChipsetItem> _extraChips;

        public WeightCustomChipset()
        {
            _chips = new List<ChipsetItem>();
            _extraChips = new List<ChipsetItem>();
        }

        private bool HasExtraChips
        {
            get { return 0 < _extraChips.Count; }
        }

        public void AddChip(int num, int weight)
        {
            var item = _chips.Find(x => x.num == num);
            if (item == null)
            {
                _chips.Add(new ChipsetItem() {num = num, weight = weight});
            }
            else
            {
                item.weight = weight;
            }

            Update();
        }

        public void AddExtraChip(int num, int weight)
        {
            var item = _extraChips.Find(x => x.num == num);
            if (item == null)
            {
                _extraChips.Add(new ChipsetItem() {num = num, weight = weight});
            }
            else
            {
                item.weight = weight;
            }

            Update();
        }

        public void RemoveChip(int num)
        {
            var item = _chips.Find(x => x.num == num);
            if (item != null)
            {
                _chips.Remove(item);
            }
            else
            {
                item = _extraChips.Find(x => x.num == num);
                if (item != null)
                {
                    _extraChips.Remove(item);
                }
            }

            Update();
        }

        public bool HasChip(int num)
        {
            return _chips.Exists(x => x.num == num) || _extraChips.Exists(x => x.num == num);
        }

        public float GetProbability(int num)
        {
            var item = _chips.Find(i => i.num == num);
            if (item != null)
            {
                return item.weight;
            }

            var extra = _extraChips.Find(i => i.num == num);
            if (extra != null)
            {
                return extra.weight;
            }

            throw new System.IndexOutOfRangeException();
        }

        public void SetProbability(int num, float weight)
        {
            var item = _chips.Find(i => i.num == num);
            if (item != null)
            {
                // Fractions are dropped by the int cast, so 2.9 is stored as 2.
                item.weight = (int) weight;
                Update();
            }
            else
            {
                var item2 = _extraChips.Find(i => i.num == num);
                if (item2 != null)
                {
                    item2.weight = (int) weight;
                    Update();
                }
                else
                {
                    throw new System.IndexOutOfRangeException();
                }
            }
        }

        public void Clear()
        {
            _chips.Clear();
            _extraChips.Clear();
        }

        /// <summary>
        /// Example: extras of weight 5 and 10 get borders 0.05 and 0.15, so a value of 0.1 returns
        /// the second extra and a value of 0.6 falls through to the regular chips.
        /// </summary>
        public int GetRandomChipId()
        {
            var value = UnityEngine.Random.value;

            if (HasExtraChips)
            {
                for (var i = 0; i < _extraChips.Count; i++)
                {
                    if (_extraChips[i].chanceBorder >= value)
                    {
                        return _extraChips[i].num;
                    }
                }

                // A fresh value keeps the regular draw from being limited to values above the
                // extras' last border.
                value = UnityEngine.Random.value;
            }


            for (var i = 0; i < _chips.Count; i++)
            {
                if (_chips[i].chanceBorder >= value)
                {
                    return _chips[i].num;
                }
            }

            // Reached when no regular chip exists or no border reaches the value; 0 is then
            // returned as the id.
            return 0;
        }

        public int GetRandomSimpleChipId()
        {
            var value = UnityEngine.Random.value;
            for (var i = 0; i < _chips.Count; i++)
            {
                if (_chips[i].chanceBorder >= value)
                {
                    return _chips[i].num;
                }
            }

            return 0;
        }

        public List<KeyValuePair<int, float>> GetColorWeightlist()
        {
            var chips = new List<KeyValuePair<int, float>>(_chips.Count + _extraChips.Count);
            for (var i = 0; i < _chips.Count; i++)
            {
                chips.Add(new KeyValuePair<int, float>(_chips[i].num, _chips[i].weight));
            }

            return chips;
        }

        /// <summary>
        /// Rebuilds every border from the current weights; called after each add, remove or weight
        /// change.
        /// </summary>
        private void Update()
        {
            int totalWeight = 0;

            foreach (var item in _chips)
            {
                // The replacement is written into the stored item, so GetProbability reports 100
                // afterwards.
                if (item.weight <= 0)
                {
                    item.weight = 100;
                }

                totalWeight += item.weight;
            }

            float border = 0f;
            foreach (var item in _chips)
            {
                // Example: weights 1 and 3 give a total of 4 and borders 0.25 and 1.0.
                border += (float) item.weight / totalWeight;
                item.chanceBorder = border;
            }

            if (HasExtraChips)
            {
                border = 0f;
                if (1 < _extraChips.Count)
                {
                    // Lower-chance extras are tested first; because the borders stack, each extra
                    // still keeps a slice equal to its own percentage.
                    _extraChips.Sort((a, b) => { return a.weight - b.weight; });
                }

                foreach (var item in _extraChips)
                {
                    border += item.weight / 100f;
                    item.chanceBorder = border;
                }
            }
        }
    }
}
