/*
 * Level data for a special slot generator: enabled and charges are read as XML attributes, items
 * lists the weighted chip ids, and DEFAULT_VALUE is the JSON form of a disabled item with no
 * charges.
 */
using Match3Level;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Match3Level
{
    [Serializable]
    [TypeConverter(typeof(JsonTypeConverter<SpeciaSlotGeneratorItem>))]
    public class SpeciaSlotGeneratorItem
    {
        public const string DEFAULT_VALUE = "{\"enabled\":false,\"charges\":0}";

        [DefaultValue(false)]
        [XmlAttribute("enabled")]
        public bool enabled;
        [DefaultValue(0)]
        [XmlAttribute("charges")]
        public int charges;
        public WeightedChipItem[] items = new WeightedChipItem[0];

        public override string ToString()
        {
            // With enabled true and charges 3, this gives en:t|c:3.
            return "en:" + (enabled ? 't' : 'f') + "|c:" + charges;
        }

        public override bool Equals(object obj)
        {
            SpeciaSlotGeneratorItem c_item = (SpeciaSlotGeneratorItem)obj;
            // Items are not compared; only enabled and charges decide equality.
            return this.enabled == c_item.enabled && this.charges == c_item.charges;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
