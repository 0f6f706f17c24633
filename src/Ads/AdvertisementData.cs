/*
 * Serializable ad save record holding a list of per-placement entries and an ask-popup flag.
 * Update does nothing, and Apply copies only that flag onto the AdvertisementManager singleton.
 */
using System;
using System.Collections.Generic;

namespace Ads
{
	[Serializable]
	public class AdvertisementData : BaseData
	{
		[Serializable]
		public class SAdvertisement
		{
			public string placement;
			public int time;
		}

		public bool showAskPopup;

		public List<SAdvertisement> advertisements = new List<SAdvertisement>();

		public bool s = true;

		public override void Update()
		{
		}

		public override void Apply()
		{
			MonoSingleton<AdvertisementManager>.Instance.showAskPopup = showAskPopup;
		}

		public SAdvertisement GetAdvertisementByPlacement(string placement)
		{
			// Find returns the first entry whose placement matches, or null when none does.
			return advertisements.Find(x => x.placement == placement);
		}

		public void SaveAdvertisement(SAdvertisement sAds)
		{
			// Appends without checking for an existing entry, so one placement can be stored more
			// than once.
			advertisements.Add(sAds);
		}
	}
}
