/*
 * Popup for a collect event that shows the current progress and the level of the next reward still
 * to be earned. It opens only while the event is active. Init requires the item to be a
 * CollectEventItem that carries a RewardPart.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;
using Assets.Scripts.Cutscene;

public class UICollectPointPopup : UIEventWindow
{
    [SerializeField]
    protected TMP_Text scoreText;
    public TMP_Text ScoreText
    {
        get
        {
            return scoreText;
        }
    }
    [SerializeField]
    protected TMP_Text progressText;
    [SerializeField]
    protected TMP_Text remainingProgressText;
    protected InGameEvents.CollectEventItem collectedEventItem;
    protected RewardPart rewardPart;

    public override void Init(InGameEvents.CompositeEventItem item)
    {
        base.Init(item);
        collectedEventItem = item as InGameEvents.CollectEventItem;
        rewardPart = collectedEventItem.GetPart<RewardPart>();
    }

    public override void OpenWindow()
    {
        if (!collectedEventItem.IsActive)
        {
            return;
        }
        base.OpenWindow();
        progressText.text = collectedEventItem.Progress.ToString();
        // If every reward is received, FindIndex returns -1 and the level of the last reward is
        // shown instead.
        var index = rewardPart.rewards.FindIndex(x => !x.Received);
        if (index < 0)
        {
            index = rewardPart.rewards.Count - 1;
        }
        var winningLevel = rewardPart.rewards[index].level;
        // The localized text receives the progress and the target; for example, 30 and 50 when the
        // next unreceived reward has level 50.
        remainingProgressText.text = string.Format(Language.Get("FirstAttempt.Losing", "Events"), collectedEventItem.Progress, winningLevel);
    }
}
