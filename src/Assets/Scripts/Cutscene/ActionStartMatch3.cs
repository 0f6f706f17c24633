/*
 * Loads a match-3 level from a cutscene and finishes only when that level is won. StartMatch3
 * subscribes to the completion event, sets the level parameters on LevelLoadController and then
 * loads the scene; Finish unsubscribes.
 */
namespace Assets.Scripts.Cutscene
{
	using GameController = MonoSingleton<GameController>;

	public class ActionStartMatch3 : ActionBase
	{
		public Match3Engine.Match3Type Match3Type;
		public string Match3Key;
		public int Level;

		public override void Start()
		{
			base.Start();
			StartMatch3();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			StartMatch3();
		}

		public void StartMatch3()
		{
			GameController.Instance.OnMatch3Completed += OnMatch3Completed;
			
			Match3Engine.LevelLoadController.Match3Type = Match3Type;
			Match3Engine.LevelLoadController.LevelKey = Match3Key;
			Match3Engine.LevelLoadController.CurrentLevel = Level;
			MonoSingleton<SceneLoader>.Instance.LoadMatch3();
		}

		public void OnMatch3Completed(bool win)
		{
			// A loss leaves the action unfinished and the handler still subscribed.
			if (win) {
				Finish();
			}
		}

		public override void Finish()
		{
			base.Finish();
			GameController.Instance.OnMatch3Completed -= OnMatch3Completed;
		}
	}
}
