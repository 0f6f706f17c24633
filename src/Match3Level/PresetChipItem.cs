/*
 * Serializable list of preset chip values with a loop flag, converted through JsonTypeConverter,
 * with "{}" as its default text.
 */
using System;
using System.ComponentModel;

namespace Match3Level
{
    [Serializable]
    [TypeConverter(typeof(JsonTypeConverter<PresetChipItem>))]
    public class PresetChipItem
    {
        public const string DEFAULT_VALUE = "{}";

        public bool loop;
        public int[] presetChips = new int[] { };

        public override bool Equals(object obj)
        {
            var item = (PresetChipItem)obj;
            return item.presetChips.Length == 0;
        }

        /// <summary>
        /// Gives the chip count, so three preset chips print as "3".
        /// </summary>
        public override string ToString()
        {
            return presetChips.Length.ToString();
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
