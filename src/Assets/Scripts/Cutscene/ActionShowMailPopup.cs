/*
 * Shows the mail popup filled with the mail named mailName and finishes immediately, without
 * waiting for the popup to close; ForceFinish shows it as well.
 */
namespace Assets.Scripts.Cutscene
{
	using Quests;
	using DG.Tweening;
	using UnityEngine;

	public class ActionShowMailPopup : ActionBase
	{
		private UIMailPopup mailPopup;
		public string mailName;

		public override void Start()
		{
			base.Start();

			ShowWindow();
			Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			ShowWindow();
		}

		private void ShowWindow()
		{
			var window = UIMainController.Instance.GetWindow<UIMailPopup>("MailPopup");
			// The mail is looked up by name among all mails from ResourceManager and assigned
			// before OpenWindow is called.
			window.origin = ResourceManager.GetAllMails().GetMail(mailName);
			window.OpenWindow();
		}
	}
}
