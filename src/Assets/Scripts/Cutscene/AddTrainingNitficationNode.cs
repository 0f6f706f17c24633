/*
 * Shows a training notification. It finds the training item whose key equals this node's Name and
 * shows that item's icon with the localized text "<key>.Key" from the "Training" table. Nothing is
 * shown when no item matches.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[NodeGroup("Other/Notifications")]
	public class AddTrainingNitficationNode : AddNotificationNode
	{
		protected override void ShowNotification()
		{
			Training.TrainingItem item = MonoSingleton<Training.TrainingController>.Instance.trainingItems.Find(x => x.key == Name);
			if (item)
			{
				Sprite icon = item.notificationIcon;
				string text = Language.Get(item.key + ".Key", "Training");
				questNotification.ShowNotification(TypeName(), icon, text, duration, animationType == AddNotificationNode.AnimationType.Right);
			}
		}

		public override string TypeName()
		{
			return "Training";
		}
	}
}
