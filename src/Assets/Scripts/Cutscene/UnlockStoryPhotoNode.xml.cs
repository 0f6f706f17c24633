/*
 * XML-serialized node for unlocking a story photo. The type attribute is fixed to
 * "unlockstoryphoto", and GetAction copies photoId and the wait flag into a new action.
 */
namespace Assets.Scripts.Cutscene
{
	using System.Xml.Serialization;

	[System.Serializable]
	public class UnlockStoryPhotoNode : ActionNode
	{
        [XmlElement("photoid")]
        public string photoId;

		[XmlAttribute("type")]
		public override string Type
        {
			get { return "unlockstoryphoto"; } 
			protected set { }
		}

		public override ActionBase GetAction(ActionStage parentStage)
		{
            var action = new ActionUnlockStoryPhoto();
			action.DoNotWaitForFinish = this.DoNotWaitForFinish;
			action.photoId = this.photoId;
			return action;
		}
	}

}
