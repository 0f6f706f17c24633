/*
 * Chip pool that steers draws toward each regular chip's configured share by comparing it with how
 * many of that chip are on the board. Regular chips keep a configured weight, its normalized share
 * and a live weight; OnCreate and OnDestroy, forwarded by ChipSet, keep per-chip and total board
 * counts, and each regular draw rewrites the live weights from those counts for the next draw.
 * Extra chips are counted but drawn only by their configured weight, and adding a known id again
 * logs an exception instead of changing its weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3Engine.Core.Chipset
{
    public class CountWeightChipset : IChipset
    {
        /// <summary>
        /// weight is the live sampling weight, patternWeight the configured one,
        /// patternDistribution the configured share of all regular patternWeights, and count the
        /// number currently on the board.
        /// </summary>
        private class ChipsetItem
        {
            public int num;
            public int count;
            public float weight;
            public float patternWeight;
            public float patternDistribution;
        }

        /// <summary>
        /// Sum of the regular chips' board counts; extras are not included.
        /// </summary>
        private int _chipsCount;
        private List<ChipsetItem> _chips;
        private List<ChipsetItem> _extras;

        public CountWeightChipset()
        {
            _chipsCount = 0;
            _chips = new List<ChipsetItem>();
            _extras = new List<ChipsetItem>();
        }

        public void AddChip(int num, int weight)
        {
            var item = _chips.FirstOrDefault(i => i.num == num);
            if (item == null)
            {
                _chips.Add(new ChipsetItem()
                        { num = num, weight = weight, count = 0, patternWeight = weight, patternDistribution = 0 });
            }
            else
            {
                Debug.LogException(new Exception(
                    $"Item {num.ToString()} try change weight in CountWeightChipset(Chips)."));
            }

            // A new chip changes every share, so all are recomputed; its live weight starts equal
            // to its configured weight.
            RecalculateWeight(_chips);
        }

        public void AddExtraChip(int num, int weight)
        {
            var item = _extras.FirstOrDefault(i => i.num == num);
            if (item == null)
            {
                _extras.Add(new ChipsetItem()
                    { num = num, weight = weight, count = 0, patternWeight = weight, patternDistribution = 0 });
            }
            else
            {
                Debug.LogException(new Exception(
                    $"Item {num.ToString()} try change weight in CountWeightChipset(Extras)."));
            }
        }

        public void Clear()
        {
            _chipsCount = 0;
            _chips.Clear();
            _extras.Clear();
        }

        /// <summary>
        /// A regular chip is taken when the RandFuncs.RndRange result is at most the regular count;
        /// otherwise one extra is picked by its weight, so extras compete against regular chips as
        /// a group rather than by their individual weights.
        /// </summary>
        public int GetRandomChipId()
        {
            var rnd = RandFuncs.RndRange(_chips.Count + _extras.Count + 1);
            if (rnd <= _chips.Count)
            {
                return GetRandomSimpleChipId();
            }

            float[] extrasWeights = _extras.Select(i => i.weight).ToArray();
            return _extras[RandFuncs.Sample(extrasWeights)].num;
        }

        public int GetRandomSimpleChipId()
        {
            float[] weights = _chips.Select(i => i.weight).ToArray();
            var result = _chips[RandFuncs.Sample(weights)].num;
            // Live weights are rewritten after the pick, so board counts shape only the next draw.
            RecalculateCountWeight(_chips);
            return result;
        }

        public bool HasChip(int num)
        {
            Predicate<ChipsetItem> predicate = i => i.num == num;
            return _chips.Exists(predicate) || _extras.Exists(predicate);
        }

        public float GetProbability(int num)
        {
            var item = _chips.FirstOrDefault(i => i.num == num);
            if (item != null)
            {
                // Returns the configured weight, not the live one.
                return item.patternWeight;
            }

            var extra = _extras.FirstOrDefault(i => i.num == num);
            if (extra != null)
            {
                return extra.patternWeight;
            }

            throw new IndexOutOfRangeException();
        }

        public void SetProbability(int num, float weight)
        {
            var item = _chips.FirstOrDefault(i => i.num == num);
            if (item != null)
            {
                // Only the configured weight and the shares change here; the live weight follows
                // at the next recalculation after a regular draw.
                item.patternWeight = weight;
                RecalculateWeight(_chips);
            }
            else
            {
                var item2 = _extras.FirstOrDefault(i => i.num == num);
                if (item2 != null)
                {
                    item2.patternWeight = weight;
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }

        public void RemoveChip(int num)
        {
            Func<ChipsetItem, bool> predicate = i => i.num == num;

            var item = _chips.FirstOrDefault(predicate);
            if (item != null)
            {
                _chips.Remove(item);
                RecalculateWeight(_chips);
            }
            else
            {
                item = _extras.FirstOrDefault(predicate);
                if (item != null)
                {
                    _extras.Remove(item);
                }
            }
        }

        /// <summary>
        /// Ids in neither list are ignored; only regular chips move the total count.
        /// </summary>
        public void OnCreate(int num)
        {
            Func<ChipsetItem, bool> predicate = i => i.num == num;

            var item = _chips.FirstOrDefault(predicate);
            if (item != null)
            {
                item.count++;
                _chipsCount++;
            }
            else
            {
                item = _extras.FirstOrDefault(predicate);
                if (item != null)
                {
                    item.count++;
                }
            }
        }

        public void OnDestroy(int num)
        {
            Func<ChipsetItem, bool> predicate = i => i.num == num;

            var item = _chips.FirstOrDefault(predicate);
            if (item != null)
            {
                item.count--;
                _chipsCount--;
            }
            else
            {
                item = _extras.FirstOrDefault(predicate);
                if (item != null)
                {
                    item.count--;
                }
            }
        }

        /// <summary>
        /// Lists regular chips with their configured weights; extras are left out.
        /// </summary>
        public List<KeyValuePair<int, float>> GetColorWeightlist()
        {
            var chips = new List<KeyValuePair<int, float>>(_chips.Count + _extras.Count);
            for (var i = 0; i < _chips.Count; i++)
            {
                chips.Add(new KeyValuePair<int, float>(_chips[i].num, _chips[i].patternWeight));
            }

            return chips;
        }

        private void RecalculateWeight(List<ChipsetItem> chipset)
        {
            var sum = _chips.Sum(i => i.patternWeight);
            for (var i = 0; i < _chips.Count; i++)
            {
                var item = _chips[i];
                item.patternDistribution = item.patternWeight / sum;
            }
        }

        /// <summary>
        /// With an empty board nothing changes, which also avoids dividing by a zero count.
        /// </summary>
        private void RecalculateCountWeight(List<ChipsetItem> chipset)
        {
            if (0 < _chipsCount)
            {
                var sum = _chips.Sum(i => i.patternWeight);
                for (var i = 0; i < _chips.Count; i++)
                {
                    var item = _chips[i];
                    var count = (float) item.count / _chipsCount;
                    // The factor is twice the configured share minus the board share. Example:
                    // share 0.25 with board share 0.5 gives 0 and a live weight of 0; share 0.25
                    // with board share 0.1 gives 0.4, and with configured weights summing to 400
                    // the live weight becomes 160.
                    var koef = item.patternDistribution - count + item.patternDistribution;
                    item.weight = sum * koef;
                }
            }
        }
    }
}
