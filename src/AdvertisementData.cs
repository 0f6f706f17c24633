/*
 * Snapshots and restores ad cooldown state: Update copies the manager's list reference in, and
 * Apply pushes the saved values back into AdvertisementManager when one exists.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AdvertisementData : BaseData
{
	[Serializable]
	public struct SAdvertisement
	{
		public PlayType playType;

		public int time;
	}

	public bool showAskPopup;
	public List<SAdvertisement> advertisements = new List<SAdvertisement>();

	public override void Update()
	{
		advertisements = MonoSingleton<AdvertisementManager>.Instance.advertisements;
	}

	public override void Apply()
	{
		if (!MonoSingleton<AdvertisementManager>.HasInstance)
		{
			return;
		}
		// An empty saved list leaves the manager's own list in place rather than wiping it.
		if (advertisements.Count > 0)
		{
			MonoSingleton<AdvertisementManager>.Instance.advertisements = advertisements;
		}
		if (!MonoSingleton<AdvertisementManager>.Instance.isFilled)
		{
			MonoSingleton<AdvertisementManager>.Instance.FillDefaultList();
		}
		MonoSingleton<AdvertisementManager>.Instance.showAskPopup = showAskPopup;
	}
}
