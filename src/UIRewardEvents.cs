/*
 * Raises UnityEvents that describe reward progress in a levels event, so scene objects can react
 * without code. CallEvents fetches the reward and level parts through Init. It then reports the
 * displayed level, a claimable reward index, and either the levels left to the next reward or the
 * finish event. It also signals when every reward has been received.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UIRewardEvents : MonoBehaviour
{
    [Serializable] public class IntEvent : UnityEvent<int>
    {
    }

    public IntEvent OnGetRewardEvent;

    public IntEvent OnNearestRewardEvent;

    public UnityEvent OnFinishEvent;

    public IntEvent OnLevelNow;

    public UnityEvent OnGetFinishReward;

    protected RewardPart m_RewardPart;

    protected LevelEventPart m_LevelPart;

    protected bool isInit;

    public virtual void Init(UIEventWindow eventWindow)
    {
        if (isInit)
        {
            return;
        }

        m_RewardPart = eventWindow.Item.GetPart<RewardPart>();
        m_LevelPart = eventWindow.Item.GetPart<LevelEventPart>();
    }

    public virtual void CallEvents(UIEventWindow eventWindow)
    {
        Init(eventWindow);

        int currentLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(m_LevelPart.match3Data.key,
                               m_LevelPart.match3Data.type) - 1;

        // A reward is claimable when its level is at most the level part's Progress and it is not
        // yet received; the first such index is reported.
        int index = m_RewardPart.rewards.FindIndex((RewardEventData x) => x.level <= m_LevelPart.Progress
                                                                          && !x.Received);

        int nearIndex = m_RewardPart.rewards.FindIndex((RewardEventData x) => !x.Received);

        // With reward levels 5 and 10 and currentLevel 7, remain is 3; beyond the last level
        // GetNearestReward returns 0, so remain is negative and OnFinishEvent fires instead.
        int remain = GetNearestReward(currentLevel) - currentLevel;

        EventHelper.SafeCall(OnLevelNow, currentLevel + 1);
        if (index != -1)
        {
            EventHelper.SafeCall(OnGetRewardEvent, index);
        }

        if (remain >= 0)
        {
            EventHelper.SafeCall(OnNearestRewardEvent, remain);
        }
        else
        {
            EventHelper.SafeCall(OnFinishEvent);
        }

        if (nearIndex < 0)
        {
            EventHelper.SafeCall(OnGetFinishReward);
        }
    }

    private int GetNearestReward(int currentLevel)
    {
        for (int i = 0; i < m_RewardPart.rewards.Count; i++)
        {
            if (currentLevel < m_RewardPart.rewards[i].level)
            {
                return m_RewardPart.rewards[i].level;
            }
        }

        return 0;
    }
}
