/*
 * Loads a match-3 level with the configured type, key and level number, and finishes only when the
 * game controller reports a win; a loss leaves the node waiting and subscribed.
 */
namespace Assets.Scripts.Cutscene
{
	using System;

	[Serializable]
	[NodeGroup("Match3")]
	public class StartMatch3Node : ActionNode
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
			// The handler stays attached until Finish removes it.
			MonoSingleton<GameController>.Instance.OnMatch3Completed += OnMatch3Completed;
			Match3Engine.LevelLoadController.Match3Type = Match3Type;
			Match3Engine.LevelLoadController.LevelKey = Match3Key;
			Match3Engine.LevelLoadController.CurrentLevel = Level;
			MonoSingleton<SceneLoader>.Instance.LoadMatch3();
		}

		public void OnMatch3Completed(bool win)
		{
			if(win)
			{
				Finish();
			}
		}

		public override void Finish()
		{
			base.Finish();
			MonoSingleton<GameController>.Instance.OnMatch3Completed -= OnMatch3Completed;
		}

    }
}
