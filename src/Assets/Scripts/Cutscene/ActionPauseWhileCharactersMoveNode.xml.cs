/*
 * XML-serialized description of a pause-while-characters-move step; GetAction builds the runtime
 * action from it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
	[System.Serializable]
	public class PauseWhileCharactersMoveNode : ActionNode
	{
		[XmlElement("charactersNames")]
		public List<string> CharactersNames;
		
		[XmlAttribute ("type")]
		public string Type
		{
			get { return "pausewhilecharactersmove"; }
			protected set { }
		}

		/// <summary>
		/// The action receives the same list instance, not a copy, so later changes to either list
		/// are seen by both.
		/// </summary>
		public ActionBase GetAction(ActionStage parentStage)
		{
			var action = new ActionPauseWhileCharactersMove();
			action.DoNotWaitForFinish = DoNotWaitForFinish;
			action.CharactersNames = CharactersNames;
			return action;
		}
	}
}
