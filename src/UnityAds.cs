/// <summary>
/// Source that never reports ready; if Show is called it completes the reward immediately with the
/// given placement.
/// </summary>
public class UnityAds : IAdvertisement
{
	public bool IsReady
	{
		get
		{
			bool result = false;
			return result;
		}
	}

	public void Init()
	{
	}

	public void Show()
	{
		MonoSingleton<AdvertisementManager>.Instance.OnRewardedCompleted(string.Empty);
	}

	public void Show(string placement)
	{
		MonoSingleton<AdvertisementManager>.Instance.OnRewardedCompleted(placement);
	}
}
