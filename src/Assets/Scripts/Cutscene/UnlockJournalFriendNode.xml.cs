/*
 * XML-serialized node for unlocking a journal friend. The type attribute is fixed to
 * "unlockjournalfriend", and GetAction copies friendId and the wait flag into a new action.
 */
namespace Assets.Scripts.Cutscene
{
	using System.Xml.Serialization;

	[System.Serializable]
	public class UnlockJournalFriendNode : ActionNode
	{
        [XmlElement("friendid")]
        public string friendId;

		[XmlAttribute("type")]
		public override string Type
        {
			get { return "unlockjournalfriend"; } 
			protected set { }
		}

		public override ActionBase GetAction(ActionStage parentStage)
		{
            var action = new ActionUnlockJournalFriend();
			action.DoNotWaitForFinish = this.DoNotWaitForFinish;
			action.friendId = this.friendId;
			return action;
		}
	}

}
