/*
 * Shows a notification marker when any referred friend has a reward waiting, re-requesting the
 * referral list every _requestTimeDelay seconds while enabled. The marker follows
 * ReferralsController's notification event, subscribed only while enabled.
 */
using UnityEngine;


public class UIReferralsNotificationView : MonoBehaviour
{
	private Referrals.ReferralsController referralsController;

	[SerializeField] private GameObject _notificationItem;

	private float _nextRequestTime;
	[SerializeField] private float _requestTimeDelay;

	private void Awake()
	{
		referralsController = MonoSingleton<GameController>
			.Instance.ReferralsController;
	}

	private void OnEnable()
	{
		_notificationItem.SetActive(referralsController.IsNewRewardAvalable);
		referralsController.OnReferralsNotificationReceived += UpdateNotification;
	}

	private void UpdateNotification(bool isActive)
	{
		_notificationItem.SetActive(isActive);
	}

	private void OnDisable()
	{
		referralsController.OnReferralsNotificationReceived -= UpdateNotification;
	}

	private void Update()
	{
		// The request passes no callback; its result reaches the marker only through the
		// notification event.
		if (Time.time > _nextRequestTime)
		{
			_nextRequestTime = Time.time + _requestTimeDelay;
			referralsController.LoadReferralsRequest();
		}
	}
}
