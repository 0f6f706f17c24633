/*
 * Opens the quest journal on its Animal tab and finishes only once the journal window is
 * completely closed.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable][NodeGroup("Journal")]
    public class OpenAnimalQuestsNode : ActionNode
	{
		UIQuestJournalWindow window;
        public OpenAnimalQuestsNode()
		{
		}

		public override void Start()
        {
			base.Start();
			OpenJournalAnimalQuests();
		}

        public override void Update()
        {
            base.Update();
            if (window.IsWindowCompletelyClosed())
                Finish();
        }

        private void OpenJournalAnimalQuests()
        {
			// Cached because Update polls this window's close state each frame.
			window = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
			window.OpenWindow();
			window.TabGroup.OpenTab("Animal");
        }
	}
}
