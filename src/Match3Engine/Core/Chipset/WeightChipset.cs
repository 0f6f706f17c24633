/*
 * Plain weighted chip pool keeping regular and extra chips as two lists of id and weight, with
 * each draw indexing by the result of RandFuncs.Sample over the weights. Adding an id that is
 * already present overwrites its weight. A full draw merges both lists so extras compete by weight
 * alongside regular chips, while a simple draw uses regular chips only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3Engine.Core.Chipset
{
    public class WeightChipset : IChipset
    {
        [Serializable]
        public class ChipsetItem
        {
            public int num;
            public float weight;
        }

        private List<ChipsetItem> _chips;
        private List<ChipsetItem> _extraChips;

        public WeightChipset()
        {
            _chips = new List<ChipsetItem>();
            _extraChips = new List<ChipsetItem>();
        }

        /// <summary>
        /// Copies each entry into a new item, so later changes to the passed array do not reach the
        /// pool; duplicate ids are not merged here.
        /// </summary>
        public WeightChipset(ChipsetItem[] items) : this()
        {
            for (int i = 0; i < items.Length; i++)
            {
                _chips.Add(new ChipsetItem() {num = items[i].num, weight = items[i].weight});
            }
        }

        public void AddChip(int num, int weight)
        {
            var item = _chips.FirstOrDefault(i => i.num == num);
            if (item == null)
            {
                _chips.Add(new ChipsetItem() {num = num, weight = weight});
            }
            else
            {
                item.weight = weight;
            }
        }

        public void AddExtraChip(int num, int weight)
        {
            var item = _extraChips.FirstOrDefault(i => i.num == num);
            if (item == null)
            {
                _extraChips.Add(new ChipsetItem() {num = num, weight = weight});
            }
            else
            {
                item.weight = weight;
            }
        }

        public void Clear()
        {
            _chips.Clear();
            _extraChips.Clear();
        }

        public int GetRandomChipId()
        {
            // Works on a copy so that extras are never appended to _chips. Example: regular
            // weights 3 and 1 plus an extra of weight 1 give the sampler the array [3, 1, 1].
            var chips = new List<ChipsetItem>(_chips);
            chips.AddRange(_extraChips);

            var weights = chips.Select(i => i.weight).ToArray();
            return chips[RandFuncs.Sample(weights)].num;
        }

        public int GetRandomSimpleChipId()
        {
            var weights = _chips.Select(i => i.weight).ToArray();
            return _chips[RandFuncs.Sample(weights)].num;
        }

        public bool HasChip(int num)
        {
            return _chips.Exists(x => x.num == num) || _extraChips.Exists(x => x.num == num);
        }

        /// <summary>
        /// Returns the raw weight rather than a normalized chance, and throws
        /// IndexOutOfRangeException for an id in neither list.
        /// </summary>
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

            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Regular chips are searched first, so an id present in both lists only has its regular
        /// weight changed.
        /// </summary>
        public void SetProbability(int num, float weight)
        {
            var item = _chips.Find(i => i.num == num);
            if (item != null)
            {
                item.weight = weight;
            }
            else
            {
                var item2 = _extraChips.Find(i => i.num == num);
                if (item2 != null)
                {
                    item2.weight = weight;
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Unknown ids are ignored; if an id sits in both lists only the regular entry is removed.
        /// </summary>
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
        }

        /// <summary>
        /// Lists only regular chips with their weights, though the capacity covers both lists.
        /// </summary>
        public List<KeyValuePair<int, float>> GetColorWeightlist()
        {
            var chips = new List<KeyValuePair<int, float>>(_chips.Count + _extraChips.Count);
            for (var i = 0; i < _chips.Count; i++)
            {
                chips.Add(new KeyValuePair<int, float>(_chips[i].num, _chips[i].weight));
            }

            return chips;
        }
    }
}
