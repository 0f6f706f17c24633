/*
 * Cutscene action that opens the journal on its Quests tab when started and stays running until
 * that window closes.
 */
namespace Assets.Scripts.Cutscene
{
	using GameController = MonoSingleton<GameController>;

	public class ActionOpenQuests : ActionBase
	{
		private UIQuestJournalWindow window;

		public override void Start()
		{
			base.Start();
			OpenJournalQuests();
		}

		public override void Update()
		{
			base.Update();

            // Finishes only after the player has fully closed the journal.
            if(window.IsWindowCompletelyClosed()){
				Finish();
			}
		}

		private void OpenJournalQuests()
		{
			// Update polls this stored instance, so Start must run before it.
			window = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");

			window.OpenWindow();
			window.TabGroup.OpenTab("Quests");
		}
	}
}
