using System;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Ads
{
	[CreateAssetMenu(fileName = "AdvertisementSettings", menuName = "Settings/Advertisement/Settings")]
	public class AdvertisementSettings : ScriptableObject
	{
		[SerializeField]
		internal List<AdvertisementProvider> adsProviders = new List<AdvertisementProvider>();

		[SerializeField]
		internal List<AdsUnit> adsUnits = new List<AdsUnit>();

		public List<AdvertisementProvider> AdsProviders { get { return adsProviders; } }
		public List<AdsUnit> AdsUnits { get { return adsUnits; } }

		public AdsUnit GetUnit(string placement){
			return adsUnits.Find(x => x.Placement == placement);
		}

		public void Init()
		{
			for (var i = 0; i < adsProviders.Count; i++) 
			{
				var ads = adsProviders[i];
				ads.Init();
			}
		}
		public AdvertisementProvider GetProviderWithHighestPrior(Predicate<AdvertisementProvider> predicate = null)
		{
			int index = -1;
			int maxPrior = -1;

			if (predicate == null)
			{
				for (var i = 0; i < adsProviders.Count; i++)
				{
					var item = adsProviders[i];
					if (maxPrior < item.Prior)
					{
						maxPrior = item.Prior;
						index = i;
					}
				}

				return index == -1 ? null : adsProviders[index];
			}

			for (var i = 0; i < adsProviders.Count; i++)
			{
				var item = adsProviders[i];
				if (maxPrior < item.Prior && predicate(item))
				{
					maxPrior = item.Prior;
					index    = i;
				}
			}

			return index == -1 ? null : adsProviders[index];
		}
	}
}
