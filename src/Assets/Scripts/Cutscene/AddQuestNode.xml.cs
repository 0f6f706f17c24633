/*
 * XML-serialized node for an add-quest action; its type attribute always reads "addquest" because
 * the setter ignores values.
 */
namespace Assets.Scripts.Cutscene
{
	using System.Xml.Serialization;
	using UnityEngine;

	[System.Serializable]
	public class AddQuestNode : ActionNode
	{
		[XmlElement ("newquestname")]
		string newQuestName = string.Empty;
		
		[XmlAttribute ("type")]
		public string Type { 
			get { return "addquest"; }
			protected set { }
		}
	}
}
