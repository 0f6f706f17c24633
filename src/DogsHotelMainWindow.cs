/*
 * Event window that shows one tile per sprite in mainImages as a horizontal scroll, locks tiles
 * from the player's current event level onward and scrolls to that level. lastLevel records the
 * level seen when the tiles were built, so reopening the window after progress plays the unlock
 * animation on the newly cleared tile. UpdateElements refreshes the progress bar and gifts and,
 * when a reached reward is still unclaimed, shakes it and opens the reward popup after
 * shakeAnimationDuration; accepting marks it received and calls UpdateElements again, which picks
 * up the next pending reward.
 */
using System.Collections.Generic;
using DG.Tweening;
using InGameEvents;
using UnityEngine;
using UnityEngine.UI;

public class DogsHotelMainWindow : UILevelsEventPopup
{
	[Header("DogsHotel")]
	public UIDogsHotelItem dogsHotelItem;

	public string levelKey;
	public Transform itemsRoot;
	public SpriteArraySO mainImages;
	public ScrollRect scrollrect;
	public List<Animator> rewardsAnimator;

	protected List<UIDogsHotelItem> generatedItems;

	protected int lastLevel;
	
	protected const string SHAKE_ANIMATION_NAME = "shake";
	public float shakeAnimationDuration = 0.24f;
	

	protected override void OnInit(CompositeEventItem specialEvent)
	{
		base.OnInit(specialEvent);
		GenerateItems();
	}

	protected void GenerateItems()
	{
		if (mainImages == null)
		{
			return;
		}

		// With a stored level of 3, currentLevel is 2: tiles i = 0 and 1 are unlocked and tiles
		// from i = 2 on are locked, since isLock is currentLevel <= i.
		int currentLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(levelKey, Match3Engine.Match3Type.Event) - 1;
		lastLevel = currentLevel;
		generatedItems = new List<UIDogsHotelItem>();
		for (int i = 0; i < mainImages.array.Length; i++)
		{
			var item = itemsRoot.InstantiateClone(dogsHotelItem, Sibling.SetAsLastSibling);
			item.SetData(mainImages.array[i], i + 1, currentLevel <= i, false);
			generatedItems.Add(item);
		}

		ScrollToPosition(currentLevel);
		// The template is hidden after cloning so that only the clones stay visible.
		dogsHotelItem.gameObject.SetActive(false);
	}

	public override void OpenWindow()
	{
		// The window does not open at all while the reward part reports itself unavailable.
		if (m_RewardPart != null && !m_RewardPart.IsAvailable)
		{
			return;
		}
		base.OpenWindow();
		CheckNewItem();
	}

	public override void InitElements()
	{
		if (match3Button != null)
		{
			if (m_LevelPart != null)
			{
				match3Button.type = m_LevelPart.match3Data.type;
				match3Button.key = m_LevelPart.match3Data.key;
				match3Button.button.interactable = true;
				match3Button.OnEnable();
			}
			else
			{
				match3Button.button.interactable = false;
				match3Button.numberText.text = string.Empty;
			}
		}
		if (timerTextElement != null)
		{
			if (m_Item.IsTimedEvent())
			{
				timerTextElement.gameObject.SetActive(true);
				StartTimer();
			}
			else
			{
				timerTextElement.gameObject.SetActive(false);
			}
		}
	}
	
	public override void UpdateElements()
	{
		if (m_LevelPart != null)
		{
			int currentLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(m_LevelPart.match3Data.key, m_LevelPart.match3Data.type) - 1;
			if (progressBar)
			{
				progressBar.SetData(m_LevelPart.match3Data.level - 1, currentLevel, m_LevelPart.Progress);
				ScrollToPosition(currentLevel);
			}

			if (m_RewardPart != null)
			{
				// Picks the first reward whose level has been reached and that is not yet
				// received; rewardsAnimator is indexed in step with the rewards list.
				int reward = m_RewardPart.rewards.FindIndex(x => x.level <= currentLevel && !x.Received);
				if (reward != -1)
				{
					rewardsAnimator[reward].SetTrigger(SHAKE_ANIMATION_NAME);

					var sequence = DOTween.Sequence();
					sequence.SetDelay(shakeAnimationDuration);
					sequence.OnComplete(() => ReceivReward(reward));
					sequence.Play();
				}
			}

			m_LevelPart.Progress = currentLevel;
			// currentLevel is one below the stored level, so this is true once the stored level
			// reaches the part's target level.
			bool isCompleted = currentLevel + 1 >= m_LevelPart.match3Data.level;
			if (match3Button)
			{
				if (isCompleted)
				{
					match3Button.button.interactable = false;
					match3Button.numberText.text = string.Empty;
				}
			}
		}
		
		// Each gift i reads rewards[i], so rewards must hold at least as many entries as gifts.
		for (int i = 0; i < gifts.Length; i++)
		{
			if (m_RewardPart == null)
			{
				gifts[i].gameObject.SetActive(false);
			}
			else
			{
				if (gifts[i].level)
				{
					gifts[i].level.text = m_RewardPart.rewards[i].level.ToString();
				}

				if (m_RewardPart.rewards[i].Received)
				{
					gifts[i].gameObject.SetActive(false);
				}
				else
				{
					gifts[i].gameObject.SetActive(true);
				}
			}
		}
	}

	protected override void ReceivReward(int index)
	{
		if (index >= 0 && index < gifts.Length)
		{
			UIBaseRewardPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(rewardPopupName);
			window.GiftsPack = m_RewardPart.rewards[index].pack;
			window.OpenPopup(delegate(PopupCallbackParameters x)
			{
				if (x.CallbackType == PopupCallbackType.Accepted)
				{
					m_RewardPart.ReceivedReward(index);
					UpdateElements();
				}
			});
		}
	}

	protected void CheckNewItem()
	{
		int currentLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(levelKey, Match3Engine.Match3Type.Event) - 1;

		// Only a rise since the last check animates a tile: going from 2 to 3 opens
		// generatedItems[2], the tile labelled 3.
		if (lastLevel < currentLevel)
		{
			generatedItems[currentLevel - 1].OpenWithAnimation();
			
		}
		
		lastLevel = currentLevel;
	}

	public void ScrollToPosition(int position, bool force = true, float duration = 0)
	{
		float normalizedPosition = 0f;
		// Position is a fraction of the tile count: with 10 tiles, level 4 maps to 0.4, and level
		// 0 stays at the left edge.
		if (position != 0)
		{
			normalizedPosition = (float)position / generatedItems.Count;
		}

		if (force)
		{
			scrollrect.horizontalNormalizedPosition = normalizedPosition;
		}
		else
		{
			// With force off, the scroll tweens to the target over duration with an in-out cubic
			// ease instead of jumping.
			DOTween.To
				(() => scrollrect.horizontalNormalizedPosition, x => scrollrect.horizontalNormalizedPosition = x,
					normalizedPosition, duration).SetEase(Ease.InOutCubic);
		}
	}
}
