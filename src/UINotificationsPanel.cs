/*
 * Drives notification badges. The mail element is shown only while MailManager holds mail, and the
 * hearts element shows the count of pending requests. Start draws the current state, subscribes to
 * mail add and remove events and to request additions, and asks the game server to check.
 * OnDestroy removes the same subscriptions.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

public class UINotificationsPanel : MonoBehaviour
{
	public UIAdvancedLayoutGroup advancedLayoutGroup;

	public UIHeartsNotificationElement heartsNotificationElement;

	public UIMailNotificationElement mailNotificationElement;

	public UISaleNotificationContainer saleNotificationContainer;

	private void Start()
	{
		UpdateMailNotifications();
		if (MonoSingleton<MailManager>.HasInstance)
		{
			MailManager instance = MonoSingleton<MailManager>.Instance;
			// Delegate.Combine appends to any existing listeners rather than replacing them.
			instance.OnAddMail = (UnityAction)Delegate.Combine(instance.OnAddMail, new UnityAction(UpdateMailNotifications));
			MailManager instance2 = MonoSingleton<MailManager>.Instance;
			instance2.OnRemoveMail = (UnityAction)Delegate.Combine(instance2.OnRemoveMail, new UnityAction(UpdateMailNotifications));
		}
        GameServer.Instance.CheckServer();
		OnGotRequestsList(MonoSingleton<RequestsManager>.Instance.requests.Count);
		RequestsManager instance3 = MonoSingleton<RequestsManager>.Instance;
		// Each later request addition passes its count straight to the hearts element.
		instance3.OnAddRequest = (UnityAction<int>)Delegate.Combine(instance3.OnAddRequest, new UnityAction<int>(OnGotRequestsList));
	}

	private void OnDestroy()
	{
		if (MonoSingleton<MailManager>.HasInstance)
		{
			MailManager instance = MonoSingleton<MailManager>.Instance;
			// Delegate.Remove matches by method and target, so a new delegate for the same method
			// removes the one added in Start.
			instance.OnAddMail = (UnityAction)Delegate.Remove(instance.OnAddMail, new UnityAction(UpdateMailNotifications));
			MailManager instance2 = MonoSingleton<MailManager>.Instance;
			instance2.OnRemoveMail = (UnityAction)Delegate.Remove(instance2.OnRemoveMail, new UnityAction(UpdateMailNotifications));
		}
		if (MonoSingleton<RequestsManager>.HasInstance)
		{
			RequestsManager instance3 = MonoSingleton<RequestsManager>.Instance;
			instance3.OnAddRequest = (UnityAction<int>)Delegate.Remove(instance3.OnAddRequest, new UnityAction<int>(OnGotRequestsList));
		}
	}

	public void UpdateHeartsNotifications(int count)
	{
		heartsNotificationElement.UpdateElement(count);
	}

	private void UpdateMailNotifications()
	{
		if (!MonoSingleton<MailManager>.HasInstance)
		{
			return;
		}
		// An empty mail list hides the element; a missing element is skipped.
		bool hasMail = MonoSingleton<MailManager>.Instance.mails.Count > 0;
		if (mailNotificationElement != null)
		{
			mailNotificationElement.gameObject.SetActive(hasMail);
		}
	}

	protected void OnGotRequestsList(int count)
	{
		UpdateHeartsNotifications(count);
	}
}
