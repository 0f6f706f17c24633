/*
 * Opens the game FUE window and loads the stage. With shouldWaitForFinish, the step ends when the
 * window reports OnFUEComplete; otherwise it ends at once. ShowFUE is virtual so subclasses can
 * change how the window is shown.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Fue")]
	public class ShowFueNode : ActionNode
	{
		public string stageName;

		public bool shouldWaitForFinish;

		protected UIGameFUEWindow _fueWindow;

		public override void Start()
		{
			base.Start();
			ShowFUE();
			// Without waiting, or when ShowFUE showed no window, the step finishes right away.
			if (!shouldWaitForFinish || _fueWindow == null)
			{
				Finish();
				return;
			}
			// Finish is subscribed here and unsubscribed inside Finish, so the completion event
			// ends the step once and is then detached.
			this._fueWindow.OnFUEComplete += (new Action(this.Finish));
		}

		/// <summary>
		/// The FUE is shown even when the step is forced to finish.
		/// </summary>
		public override void ForceFinish()
		{
			base.ForceFinish();
			ShowFUE();
		}

		public override void Finish()
		{
			base.Finish();
			if (shouldWaitForFinish && _fueWindow != null)
			{
				_fueWindow.OnFUEComplete -= Finish;
			}
		}

		public virtual void ShowFUE()
		{
			_fueWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
			_fueWindow.OpenWindow();
			_fueWindow.LoadFUE(stageName);
		}
	}
}
