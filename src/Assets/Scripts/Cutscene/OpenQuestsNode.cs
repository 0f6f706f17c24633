/*
 * Opens the quest journal on its Quests tab and ends the node only after the journal is completely
 * closed.
 */
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable][NodeGroup("Journal")]
	public class OpenQuestsNode : ActionNode
	{
        UIQuestJournalWindow window;
		public OpenQuestsNode()
		{
		}

		public override void Start()
		{
			base.Start();
			OpenJournalQuests();
		}

        public override void Update()
        {
            base.Update();
            if (window.IsWindowCompletelyClosed())
                Finish();
        }

        private void OpenJournalQuests()
        {
            // Stored so Update can poll whether the journal has closed.
            window = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
            window.OpenWindow();
            window.TabGroup.OpenTab("Quests");
        }
	}
}
