/*
 * Window part that shows the reward chests of a first-attempt event. On first open it clones one
 * animated chest per configured chest prefab under the matching placement and feeds it the
 * products of the matching reward pack. On every open it refreshes each chest's progress text from
 * the event's current box and count. Clicking a chest opens the reward tooltip popup.
 */
using System.Collections.Generic;
using Products;
using UnityEngine;

namespace InGameEvents.FirstAtemptEvent
{
	public class UIFirstAtemptPart : UIEventWindow
	{
		[SerializeField] protected List<RectTransform> _chestPlacements = new List<RectTransform>();
		[SerializeField] protected List<UIAnimatedSendingChest> _chests = new List<UIAnimatedSendingChest>();

		protected FirstAtemptEventItem _firstAtemptEventItem;
		/// <summary>
		/// Not serialized, so a fresh instance always rebuilds its chests on first open.
		/// </summary>
		[System.NonSerialized] private bool isInit;

		public override void Init(CompositeEventItem item)
		{
			base.Init(item);
			_firstAtemptEventItem = (FirstAtemptEventItem)Item;
		}

		public override void OpenWindow()
		{
			if (!_firstAtemptEventItem.IsActive)
			{
				return;
			}

			var chests = _firstAtemptEventItem.UIChests;
			List<ProductsPackWithLevel> rewards = _firstAtemptEventItem.Reward.ChildPacks;

			// Chests are created only once per window instance, so reopening the window updates
			// texts without duplicating chests.
			if (!isInit)
			{
				var levels = new int[rewards.Count];
				for (int i = 0; i < chests.Count; i++)
				{
					var placement = _chestPlacements.Count <= 0 ? null : _chestPlacements[Mathf.Clamp(i, 0, _chestPlacements.Count)];
					var level = rewards.Count <= 0 ? 0 : rewards[Mathf.Clamp(i, 0, rewards.Count)].Level;
					var newChest = this.InstantiateClone(chests[i], placement, Sibling.SetAsLastSibling, true, false) as UIAnimatedSendingChest;
					// Chest i takes its products from reward pack i, so the reward list must be at
					// least as long as the chest prefab list.
					newChest.Init(rewards[i].Products);
					newChest.OnClick += ShowTooltip;

					levels[i] = level;
					_chests.Add(newChest);
				}
				isInit = true;
			}

			for (int i = 0; i < _chests.Count; i++)
			{
				// The current box shows how many remain: level 10 with a current count of 3 shows
				// "7". Every other box shows its full level.
				_chests[i].progressInfo.text = _firstAtemptEventItem.CurrentBox != i ? rewards[Mathf.Clamp(i, 0, rewards.Count)].Level.ToString() :
					(rewards[Mathf.Clamp(i, 0, rewards.Count)].Level - _firstAtemptEventItem.CurrentCount).ToString();
			}

			base.OpenWindow();
		}

		/// <summary>
		/// Opens the shared reward tooltip at the chest's tooltip anchor, listing that chest's
		/// products.
		/// </summary>
		public virtual void ShowTooltip(UIChest chest)
		{
			var animatedChest = chest as UIAnimatedSendingChest;
			var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
			popup.SetData(animatedChest.Products, animatedChest.TooltipPosition.position);
			popup.OpenPopup();
		}
	}
}
