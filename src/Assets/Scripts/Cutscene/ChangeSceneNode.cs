/*
 * Switches the main scene to sceneName and finishes when the switch arrives. If that scene is
 * already the main scene, it finishes at once.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[NodeGroup("Other/Scene")]
	public class ChangeSceneNode : ActionNode
	{
		public string sceneName;

		public override void Start()
		{
			base.Start();
			if (MonoSingleton<SceneLoader>.Instance.MainSceneSettings.sceneName.Equals(sceneName))
			{
				Finish();
			}
			else
			{
				SwitchScene();
			}
		}

		public virtual void SwitchScene()
		{
			// The handler is attached before the change is requested, so an event raised during
			// ChangeMainScene is still caught.
			MonoSingleton<SceneLoader>.Instance.OnSceneChanged += OnSceneChanged;
			MonoSingleton<SceneLoader>.Instance.ChangeMainScene(sceneName);
		}

		private void OnSceneChanged(string from, string to)
		{
			// Changes to any other scene are ignored, and the handler stays attached until
			// sceneName is reached.
			if (to.Equals(sceneName))
			{
				MonoSingleton<SceneLoader>.Instance.OnSceneChanged -= OnSceneChanged;
				Finish();
			}
		}
	}
}
