/*
 * Opens the MailPopup window with the mail named mailName and finishes at once without waiting for
 * it to close; a missing popup only logs an error.
 */
namespace Assets.Scripts.Cutscene
{
	using System;
	using UnityEngine;

	[Serializable]
	[NodeGroup("UI/Mail")]
	public class ShowMailNode : ActionNode 
	{
		public string mailName = string.Empty;
		
		private UIMailPopup mailPopup;

		public override void Start()
		{
			base.Start();
			ShowWindow();
			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			ShowWindow();
		}

		private void ShowWindow()
		{
			var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIMailPopup>("MailPopup");
			if (popup)
			{
				popup.origin = ResourceManager.GetAllMails().GetMail(mailName);
				popup.OpenWindow();
			}
			else
			{
				Debug.LogErrorFormat("{0} is null", "MailPopup");
			}

		}

	}
}
