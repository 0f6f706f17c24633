/*
 * Opens the first queued mail. The mail popup is looked up once and cached, given the mail found
 * by its key and opened, and the key is then removed from the mail manager.
 */
using Mails;

using UnityEngine;

public class UIMailNotificationElement : MonoBehaviour
{
	private UIMailPopup mailPopup;

	public UIMailPopup MailPopup
	{
		get
		{
			if (!mailPopup)
			{
				mailPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIMailPopup>("MailPopup");
			}
			return mailPopup;
		}
	}

	public void OnGetMailButton()
	{
		string text = MonoSingleton<MailManager>.Instance.mails[0];
		MailInfo mail = ResourceManager.GetAllMails().GetMail(text);
		MailPopup.origin = mail;
		MailPopup.OpenWindow();
		MonoSingleton<MailManager>.Instance.RemoveMail(text);
	}
}
