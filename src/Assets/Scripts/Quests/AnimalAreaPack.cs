/*
 * Loads a quest pack from XML. ReadXml takes the pack's id and name from the root element's
 * attributes, then passes the subtree of each "quests" element to ReadQuests. ReadQuests parses
 * every "quest" element with Quest.ReadXml and adds each non-null result to the pack.
 */
using System.Xml;

namespace Assets.Scripts.Quests
{
	public class AnimalAreaPack : BaseQuestPack
	{
		public override void ReadQuests(XmlReader reader)
		{
			while (reader.ReadToFollowing("quest"))
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					Quest quest = Quest.ReadXml(reader.ReadSubtree(), this);
					if (quest != null)
					{
						base.AddQuest(quest);
					}
				}
			}
		}

		public override void ReadXml(XmlReader reader)
		{
			reader.MoveToContent();
			this.Id = reader.GetAttribute("id");
			// A missing name attribute becomes an empty string, while a missing id stays null.
			this.Name = (reader.GetAttribute("name") ?? string.Empty);
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string elementName;
					if ((elementName = reader.Name) != null && elementName == "quests")
					{
						XmlReader questsReader = reader.ReadSubtree();
						this.ReadQuests(questsReader);
					}
				}
			}
		}
	}
}
