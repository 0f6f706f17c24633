/*
 * Level data for a hidden animal block, stored as XML attributes and converted through JSON, with
 * -1 and false as its defaults.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Match3Level
{
	[Serializable]
	[TypeConverter(typeof(JsonTypeConverter<HiddenAnimalItem>))]
	public class HiddenAnimalItem
	{
		/// <summary>
		/// The JSON form of the default field values.
		/// </summary>
		public const string DEFAUL_VALUE = "{\"level\":-1,\"animalId\":-1,\"animalInside\":false}";

		[XmlAttribute("animalInside")]
		[DefaultValue(false)]
		public bool animalInside;

		[XmlAttribute("level")]
		[DefaultValue(-1)]
		public int level = -1;

		[XmlAttribute("animalId")]
		[DefaultValue(-1)]
		public int animalId = -1;

		public override bool Equals(object obj)
		{
			var hiddenAnimalItem = (HiddenAnimalItem)obj;
			// Two items compare equal on level alone.
			return level == hiddenAnimalItem.level;
		}

		public override string ToString()
		{
			// For example, level 2 with an animal inside and id 5 gives lvl:2 in:t aId:5.
			return "lvl:" + level + " in:" + (animalInside ? 't' : 'f') + " aId:" + animalId;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
