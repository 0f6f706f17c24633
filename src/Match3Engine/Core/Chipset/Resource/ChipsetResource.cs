/*
 * An asset holding weighted chip entries; each GetChipSet call builds a new WeightChipset from the
 * serialized items.
 */
using UnityEngine;

namespace Match3Engine.Core.Chipset.Resource
{
    [CreateAssetMenu(fileName = "ChipsetResource",menuName = "Match3/Chipset/WeightChipset")]
    public class ChipsetResource : ScriptableObject
    {
        [SerializeField] private WeightChipset.ChipsetItem[] _items;

        public IChipset GetChipSet()
        {
            return new WeightChipset(_items);
        }
    }
}
