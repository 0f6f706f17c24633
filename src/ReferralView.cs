/*
 * Shows one referred friend's slot in the referral window: avatar, score, a progress bar toward
 * the last reward tier, and one PresentView per tier. LoadFriendData fills the slot from a server
 * User and sets each present's state through the shared ReferralsController, while SetEmptyView
 * resets it to defaults. GetReward either opens the reward popup and, from its callback, reports
 * the claim to the server and asks the owning window to reload, or shows a tooltip of the tier's
 * contents. The window must set ReferralWindow and ProductPack before rewards or tooltips are
 * used.
 */
using Assets.Scripts.Core;


using Referrals;

using Products;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using RALSARIO.Core.Server;
using RALSARIO.Referrals;


public class ReferralView : MonoBehaviour
{
	public GameObject levelContainer;
	public GameObject iconClose;
	public PresentView[] _presentViews;

	[SerializeField] private Image           _avatar;
	[SerializeField] private TextMeshProUGUI _level;
	[SerializeField] private UIProgress      _progressBar;
	[SerializeField] private Sprite          _defaultSprite;
	[SerializeField] private Material        _disabledMaterial;
	[SerializeField] private GameObject      _sliderParticles;
	[SerializeField] private string          rewardPopupName = "RewardPopup";

	public User Player { get; private set; }
	public NestedProductsPackWithLevel ProductPack { get; set; }
	public UIReferralWindow ReferralWindow { get; set; }

	public void LoadFriendData(User user)
	{
		Player = user;
		// A non-numeric aid leaves avatarId at 0.
		int.TryParse(user.aid, out int avatarId);
		AvatarItem curAvatarItem = MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.GetAvatarById(avatarId);
		MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.UpdateAvatar(curAvatarItem.id, user.fb, ref _avatar);
		_level.text = user.ref_score.ToString();
		levelContainer.SetActive(true);
		iconClose.SetActive(true);

		ShowProgressBarAnimation();

		ReferralsController controller = MonoSingleton<GameController>.Instance
			.ReferralsController;
		// Each present index is also a child pack index in the controller's productPack, so there
		// must be no more presents than child packs. Received wins over available; any other tier
		// shows its default state.
		for (int i = 0; i < _presentViews.Length; i++)
		{
			if (controller.IsRewardReceived(user, i))
			{
				_presentViews[i].OnDisabled.Invoke();
			}
			else if (controller.IsAvalableGetReward(user, i))
			{
				_presentViews[i].OnEnabled.Invoke();
			}
			else
			{
				_presentViews[i].OnDefault.Invoke();
			}
		}
	}

	public void InitPresentViews()
	{
		NestedProductsPackWithLevel pack = MonoSingleton<GameController>.Instance.ReferralsController.productPack;

		for (int i = 0; i < _presentViews.Length; i++)
		{
			// Labels each present with the level its tier requires.
			_presentViews[i].targetLevel.text = pack
				.ChildPacks[i].Level.ToString();
		}
	}

	public void SetEmptyView()
	{
		// With Player null, IsAvalableGetReward returns false, so clicking a present on an empty
		// slot shows the tooltip.
		Player = null;
		_progressBar.SetData(1, 0, 0, false, false);
		_sliderParticles.SetActive(false);
		levelContainer.SetActive(false);
		iconClose.SetActive(false);
		_avatar.overrideSprite = _defaultSprite;
		for (int i = 0; i < _presentViews.Length; i++)
		{
			_presentViews[i].OnDefault.Invoke();
		}
	}

	public void GetReward(int rewardIndex)
	{
		ReferralsController controller = MonoSingleton<GameController>.Instance
			.ReferralsController;
		if (controller.IsAvalableGetReward(Player, rewardIndex))
		{
			UIBaseRewardPopup rewardPopup =
				MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(rewardPopupName);
			if (rewardPopup)
			{
				// GetRewardForUser also sets Player.taken_score to this tier's level locally.
				ProductsPackWithLevel pack = controller.GetRewardForUser(Player, rewardIndex);
				rewardPopup.Products = pack.Products;
				rewardPopup.OpenPopup(x =>
				{
					// Claiming the last tier removes the friend from the referral list; an earlier
					// tier records its level as taken on the server instead. Both reload the
					// window's views when the server answers.
					if (rewardIndex == controller.productPack.ChildPacks.Count -1)
					{
						RefferalsManager.GetInstance().RemoveReferral(Player.id, y =>
						{
							ReferralWindow.UpdateReferralsViews();
						});
					}
					else
					{
						RefferalsManager.GetInstance()
							.TakeReferral(Player.id, pack.Level, y =>
							{
								ReferralWindow.UpdateReferralsViews();
							});
					}
				}, false);
			}

			// The present is disabled as soon as the claim is made, without waiting for the popup
			// or the server.
			_presentViews[rewardIndex].OnDisabled.Invoke();
		}
		else
		{
			ShowRewardTooltip(rewardIndex);
		}
	}

	public void ShowRewardTooltip(int index)
	{
		UIRewardTooltipPopup tooltip = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
		if (tooltip)
		{
			// Reads ProductPack set by the window, whereas the other methods read the controller's
			// pack directly.
			tooltip.SetData(ProductPack.ChildPacks[index].Products,_presentViews[index].tooltipPosition.gameObject.transform.position);
			tooltip.OpenWindow();
		}
	}

	public void ShowProgressBarAnimation()
	{
		NestedProductsPackWithLevel pack = MonoSingleton<GameController>.Instance
			.ReferralsController.productPack;
		int maxValue = pack.ChildPacks[pack.ChildPacks.Count - 1].Level;
		int value = Player.ref_score;
		// lastValue is the score stored locally at this friend's previous display, and a higher
		// score now turns on the particles. Overwriting it afterwards means the effect shows only
		// once: stored 3, now 5 gives particles and stores 5, so the next display shows none.
		int lastValue = MonoSingleton<StorageController>.Instance.data.referralsData
			.GetReferralLevel(Player.id);
		bool levelUp = value > lastValue;

		_sliderParticles.SetActive(levelUp);
		_progressBar.SetData(maxValue, value, lastValue,levelUp, false);

		MonoSingleton<StorageController>.Instance.data.referralsData
			.SetReferralLevel(Player.id, Player.ref_score);
	}
}
