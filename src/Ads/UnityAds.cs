/*
 * Ready whenever the game server is online. Show reports the video as started and then immediately
 * as completed, without displaying anything.
 */
using Assets.Scripts.Cutscene;

namespace Ads
{
	public class UnityAds : AdvertisementProvider
	{
		public override bool IsReady(string placement = "rewardedVideo")
		{
			return GameServer.HasInstance && GameServer.Instance.IsOnline();
		}

		public override void Init()
		{
		}

		public override void Show(string placement = "rewardedVideo")
		{
			MonoSingleton<AdvertisementManager>.Instance.VideoStarted(this, placement);
			MonoSingleton<AdvertisementManager>.Instance.VideoCompleted(this, placement);
		}

		public override void Cache(string placement = "rewardedVideo")
		{
		}
	}
}
