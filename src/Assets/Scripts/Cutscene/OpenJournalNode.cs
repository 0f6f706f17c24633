/*
 * Opens the journal through the game UI and, when openJournal is set, keeps the node running until
 * the journal is completely closed. OpenJournal runs in either case; with openJournal false the
 * node just finishes at once.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("UI")]
	public class OpenJournalNode : ActionNode
	{
        public bool openJournal;
        UIQuestJournalWindow journalWindow;
		public OpenJournalNode():base()
		{
		}
		public override void Start()
		{
			base.Start();
			this.OpenJournal();
            // With openJournal false, Update's close check does not hold the node.
            if (!openJournal)
                Finish();
		}
        public override void Update()
        {
            if(journalWindow.IsWindowCompletelyClosed())
                this.Finish();
        }

		private void OpenJournal()
		{
            journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
            // The game window is only asked to force the journal open when both windows are found.
            if(journalWindow != null)
            {
                UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                if(gameWindow != null)
                {
                    gameWindow.ForceOpenJournal();
                }                
            }
		}

        private void OnCloseJournalWindow(PopupCallbackParameters obj)
        {
        }
	}
}
