/*
 * Opens the popup window named NameId. With DoNotWaitForFinish set, the action finishes right
 * after opening; otherwise it finishes from the popup's close callback.
 */
namespace Assets.Scripts.Cutscene
{
	public class ActionOpenPopup : ActionBase
	{
		public string NameId;

		public override void Start()
		{
			base.Start();

			ShowPopup();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			ShowPopup();
		}

		private void ShowPopup()
		{
			var window = UIMainController.Instance.GetWindow<UIPopupWindow>(NameId);
			if (window != null) {
				window.OpenPopup(OnClosePopupWindow);
			}

			if (DoNotWaitForFinish) {
				Finish();
			}
		}

		private void OnClosePopupWindow(PopupCallbackParameters obj)
		{
			if (!DoNotWaitForFinish) {
				Finish();
			}
		}
	}
}
