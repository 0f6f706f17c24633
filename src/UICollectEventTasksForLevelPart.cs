using InGameEvents;
using UnityEngine;

public class UICollectEventTasksForLevelPart : UICollectEventWindowBase
{
	public UIProgress progress;

	public override void OpenWindow()
	{
		if (!m_CollectItem.IsActive)
		{
			return;
		}
		
		base.OpenWindow();
		UpdateProgress();
	}

	public void UpdateProgress()
	{
		if (progress == null)
			return;

		// Same step calculation as on the completion screen; with every reward claimed the index is
		// -1 and the bar is left as it was.
		int lastLevel = m_RewardPart.rewards.FindIndex(x => !x.Received);
		if (lastLevel < 0)
			return;
		int maxLevelID = m_RewardPart.rewards[lastLevel].level;
		
		int prevMaxLevelID = 0;
		int toNextRewards = 0;
		
		for (int i = 0; i < m_RewardPart.rewards.Count; i++)
		{
			if (i < lastLevel)
			{
				prevMaxLevelID = m_RewardPart.rewards[i].level;
			}

			if (i == lastLevel)
			{
				toNextRewards = m_RewardPart.rewards[i].level - prevMaxLevelID;
			}
		}
		
		progress.SetData(toNextRewards, 
			m_CollectItem.Progress - prevMaxLevelID, 
			Mathf.Max(m_CollectItem.LastProgress - prevMaxLevelID, 0),
			m_CollectItem.Progress != m_CollectItem.LastProgress);
	}
}
