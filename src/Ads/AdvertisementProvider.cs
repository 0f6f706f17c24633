/*
 * Common base for ad networks: each provider has an id, a priority for choosing among providers,
 * and per-placement reward packs that replace the default reward. The base calls do nothing and
 * IsReady reports true, so subclasses override what their network needs.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Products;
using UnityEngine;

namespace Ads
{
	[Serializable]
	public class AdvertisementRewardItem
	{
		[SerializeField]
		protected string placement;
		[SerializeField]
		protected BaseProductsPack rewardPack;

		public string Placement { get { return placement; } }
		public BaseProductsPack RewardPack { get { return rewardPack; } }
	}

	public abstract class AdvertisementProvider : Node
	{
		[SerializeField]
		protected string             id;
		[SerializeField]
		protected int                prior = 0;
		[SerializeField]
		protected List<AdvertisementRewardItem> overridePacks = new List<AdvertisementRewardItem>();

		public string Id    { get { return id; } }
		public int    Prior { get { return prior; } }

		public virtual void Init()
		{
		}

		public virtual void Show(string placement = "rewardedVideo")
		{
		}

		public virtual void Cache(string placement = "rewardedVideo")
		{
		}

		public virtual bool IsReady(string placement = "rewardedVideo")
		{
			return true;
		}

		public virtual BaseProductsPack GetOverridePack(string placement)
		{
			// Find returns the first matching entry, so with duplicate placements only the
			// earliest counts; no match yields null.
			var pack = overridePacks.Find(x => x.Placement == placement);
			return pack != null ? pack.RewardPack : null;
		}
	}
}
