/*
 * Empty class that XML serialization writes with the root element name ItemCollection.
 */
using Business;
using System.Xml.Serialization;

namespace Business
{
	[XmlRoot("ItemCollection")]
	public class ItemContainer
	{
	}
}
