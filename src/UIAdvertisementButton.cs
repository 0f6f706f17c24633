/*
 * Shows its button only while the advertisement manager reports an ad of playType ready. On any
 * completed rewarded video, it refreshes that state and notifies the TryLevelAgain window if one
 * is present.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAdvertisementButton : MonoBehaviour
{
	public PlayType playType;
	public Button button;

	private void OnCompleteVideo(PlayType playType)
	{
		ActivateButton();

		var window = MonoSingleton<UIMainController>.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");

		if (window)
		{
			window.ButtonAdvertisementAction();
		}
	}

	private void ActivateButton()
	{
		button.gameObject.SetActive(MonoSingleton<AdvertisementManager>.Instance.IsReadyByType(playType));
	}

	public void OnShowButtonClick()
	{
		MonoSingleton<AdvertisementManager>.Instance.Show(playType);
	}

	public void OnShowButtonClick(string placement)
	{
		MonoSingleton<AdvertisementManager>.Instance.Show(playType, placement);
	}

	private void OnEnable()
	{
		ActivateButton();

		MonoSingleton<AdvertisementManager>.Instance.OnRewardComplete += OnCompleteVideo;
	}

	private void OnDisable()
	{
		// Unsubscribes only while the manager instance exists, so disabling after the manager is
		// gone skips the unsubscribe.
		if (MonoSingleton<AdvertisementManager>.HasInstance)
		{
			MonoSingleton<AdvertisementManager>.Instance.OnRewardComplete -= OnCompleteVideo;
		}
	}
}
