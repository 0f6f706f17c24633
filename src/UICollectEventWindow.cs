/*
 * Main collect-event window: on open it shows each reward goal, overall progress against the last
 * reward's level and a formatted count, or invokes onEventNotActive when the event item or reward
 * part is missing or every reward has been received. It can also report the open to analytics.
 */
using InGameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICollectEventWindow : UICollectEventWindowBase
{
	[Space]
	public UIProgress progress;
	public Goal[] goals;
	public TMP_Text formattedProgressText;
	public string formattedProgressKey = "{0}/{1}";
	public UnityEvent onEventNotActive;
	public bool trackSpecialEventOpen;
	public bool IsAutoOpen { get; set; }

	public override void OpenWindow()
	{
		base.OpenWindow();

		if (m_CollectItem == null || m_RewardPart == null)
		{
			onEventNotActive.Invoke();
			return;
		}
		
		bool isRewards = m_RewardPart.rewards.TrueForAll(x => x.Received);
		if (!isRewards)
		{
			UpdateGoals();
			UpdateProgress();
			UpdateFormattedProgress();
		}
		else
		{
			onEventNotActive.Invoke();
		}

		if (trackSpecialEventOpen)
		{
			MonoSingleton<AnalyticsController>.Instance.Call<ISpecialEventHandler>(
				x => x.SpecialEventOpen(new DTOSpecialEventOpen(m_Item)));
		}
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		IsAutoOpen = false;
	}

	public void UpdateProgress()
	{
		if (progress == null)
			return;
		progress.SetData(m_RewardPart.rewards[m_RewardPart.rewards.Count - 1].level, m_CollectItem.Progress, m_CollectItem.LastProgress, m_CollectItem.Progress != m_CollectItem.LastProgress);
		// Assigning Progress to itself copies it into LastProgress, so the gain animates only once
		// and the next open starts from the current value.
		m_CollectItem.Progress = m_CollectItem.Progress;
	}

	public void UpdateGoals()
	{
		// Only as many goals as both collections allow are updated; goals beyond the reward count
		// keep their previous state.
		for (int i = 0; i < Mathf.Min(goals.Length, m_RewardPart.rewards.Count); i++)
		{
			goals[i].gameObject.SetActive(!m_RewardPart.rewards[i].Received);
			if (goals[i].count != null)
			{
				goals[i].count.text = m_RewardPart.rewards[i].level.ToString();
			}
		}
	}

	public void UpdateFormattedProgress()
	{
		if (formattedProgressText == null)
			return;
		int prize = m_RewardPart.rewards[m_RewardPart.rewards.Count - 1].level;
		// The format receives the current progress and the final reward's level as its two
		// arguments.
		formattedProgressText.text = string.Format(Language.Get(formattedProgressKey, "Events"), m_CollectItem.Progress, prize);
	}

	public override void ShowTooltip(int index)
	{
		if (index >= 0 && index < goals.Length)
		{
			tooltipPosition = goals[index].tooltipPosition;
		}

		base.ShowTooltip(index);
	}

	[System.Serializable]
	public struct Goal
	{
		public GameObject gameObject;
		public RectTransform tooltipPosition;
		public TMP_Text count;
	}
}
