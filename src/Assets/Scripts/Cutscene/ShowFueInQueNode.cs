/*
 * Queues the FUE window instead of opening it directly. The text panel stays hidden until the
 * window reaches its open animation; the stage is then loaded, the one-shot handler removed and
 * the stage recorded as scheduled. With checkSave set, a stage already scheduled is skipped and
 * the window is left untouched.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Fue")]
	public class ShowFueInQueNode : ShowFueNode
	{
		public bool checkSave;

		public override void ShowFUE()
		{
			if (checkSave && MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled(stageName))
			{
				return;
			}
			_fueWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
			_fueWindow.OnCurrentWindowState += OnFueWindowStateChanged;
			_fueWindow.textPanel.gameObject.SetActive(false);
			_fueWindow.OpenWindowInQueue();
		}

		public void OnFueWindowStateChanged(UIBaseWindow.WindowState state)
		{
			if (state == UIBaseWindow.WindowState.OpenAnimation)
			{
				_fueWindow.textPanel.gameObject.SetActive(true);
				_fueWindow.LoadFUE(stageName);
				// The handler removes itself, so later state changes do not reload or reschedule
				// the stage.
				_fueWindow.OnCurrentWindowState -= OnFueWindowStateChanged;
				MonoSingleton<GameController>.Instance.FUE.ScheduleFUE(stageName);
			}
		}
	}
}
