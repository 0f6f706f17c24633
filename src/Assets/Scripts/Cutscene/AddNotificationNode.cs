/*
 * Shows a notification in the quest notification panel of the game UI, then finishes the node at
 * once without waiting for the panel. The base node passes Name through as the text, with the type
 * "Quest" and no icon. The quest and training subclasses override ShowNotification to look up a
 * record by Name and to resolve a localized text and an icon for the same panel. An animationType
 * of Right passes true as the last argument.
 */
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.Serialization;
using Training;

namespace Assets.Scripts.Cutscene {
    [NodeGroup("UI/Notifications")]
    public class AddNotificationNode : ActionNode {
        public enum AnimationType { Left = 0, Right }

		public AnimationType animationType;
        [FormerlySerializedAs("newQuestName")]
        public string Name = string.Empty;
		public float duration = 1f;

		/// <summary>
		/// Fetched from the window named "GameUI" on each access.
		/// </summary>
		public UIQuestNotification questNotification => UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").questNotification;

		public override void Start() {
			base.Start();

			ShowNotification();

			Finish();
		}

		protected virtual void ShowNotification() {
			questNotification.ShowNotification(TypeName(), null, Name, duration, animationType == AnimationType.Right);
		}

		public virtual string TypeName() {
			return "Quest";
		}
	}

	[NodeGroup("UI/Notifications")]
	public class AddQuestNotificationNode : AddNotificationNode {

		protected override void ShowNotification() {
			var quest = QuestSystem.Instance.GetQuestByName(Name);
			// An unknown quest name shows nothing; the node still finishes from the inherited
			// Start.
			if(quest == null) return;

			// Icons come from a sprite database asset in the "commonresources" bundle, keyed by
			// the quest's icon name.
			SpriteDataBase spriteDataBase = AssetBundlesLoader.Instance.GetResourceAsset<SpriteDataBase>("commonresources", "UI/QuestIcons", "QuestIcons", "asset", false);
			var icon = spriteDataBase.GetAsset(quest.GetQuestIconName());

            // The title uses the localization key "<quest id>.Title" from the "Quests" sheet.
            var text = Language.Get($"{quest.Id}.Title", "Quests");
			questNotification.ShowNotification(TypeName(), icon, text, duration, animationType == AnimationType.Right);
		}
	}

	[NodeGroup("UI/Notifications")]
	public class AddTrainingNotficationNode : AddNotificationNode {

		protected override void ShowNotification() {
			// Takes the first training item whose key equals Name; if there is none, nothing is
			// shown.
			var training = TrainingController.Instance.trainingItems.Find(x => x.key == Name);
			if(training) {
				Sprite icon = training.notificationIcon;
				var text = Language.Get($"{training.key}.Key", "Training");
				questNotification.ShowNotification(TypeName(), icon, text, duration, animationType == AnimationType.Right);
			}
		}

		public override string TypeName() {
			return "Training";
		}

	}
}
