/*
 * Opens the quest journal on its animal-area tab and holds the cutscene until that window is
 * completely closed, polling in Update.
 */
namespace Assets.Scripts.Cutscene
{
	using GameController = MonoSingleton<GameController>;

	public class ActionOpenAnimalQuests : ActionBase
	{
		private UIQuestJournalWindow window;

		public override void Start()
		{
			base.Start();
			OpenJournalAnimalQuests();
		}

		public override void Update()
		{
			base.Update();
			
			// window is only set in Start, so Update relies on Start having run first.
			if(window.IsWindowCompletelyClosed()){
				Finish();
			}
		}

		private void OpenJournalAnimalQuests()
		{
			window = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
			
			window.OpenWindow();
			window.OpenAnimalAreaTab(true);
		}
	}
}
