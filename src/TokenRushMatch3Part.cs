/*
 * Event part for a token rush. On each completed eligible match-3 level it adds the level's star
 * reward to a saved progress counter, mirrors that counter into the collect event item and
 * multiplies the star reward by tokenMultiplier. Once the level-complete window appears, it
 * attaches an extra object under the currency's UI anchor. Progress persists through Load and
 * Save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using InGameEvents;
using UnityEngine;

public class TokenRushMatch3Part : CoreTaskLogicEventPart, ISavePart
{
    [SerializeField]
    protected List<Match3EventData> match3Data = new List<Match3EventData>();
    
     [SerializeField]
    protected int tokenMultiplier;

    [SerializeField]
    protected int maxProgress;

    public int Progress { get; set;}
    public int MaxProgress { get { return maxProgress; } }

    [SerializeField]
    protected SoftCurrencyType currencyType;
    
    [SerializeField]
    protected AssetBundleGameObject additionalWindow;
    
    protected SpecialEventItem m_specialEventItem;
    protected CollectEventItem m_collectItem;
    protected int matchProgress;

    public override void OnInit()
    {
        m_specialEventItem = (SpecialEventItem) EventItem;
        m_collectItem = m_specialEventItem as CollectEventItem;
    }

    /// <summary>
    /// True when some match3Data entry matches both the type and the key of the level currently
    /// loaded.
    /// </summary>
    public override bool IsLogicAvailable()
    {
        return !(match3Data.FindIndex((Match3EventData x) => x.type == Match3Engine.LevelLoadController.Match3Type
                                                             && x.key == Match3Engine.LevelLoadController.LevelKey)
                 == -1);
    }

    public override void CompleteLevel()
    {
        base.CompleteLevel();
        // Progress is counted while maxProgress is 0 or Progress is still below it; the added
        // stars are not clamped, so 9 of 10 plus 3 stars gives 12.
        if (maxProgress == 0 || maxProgress != 0 && Progress < maxProgress)
        {
            var reward = Match3Engine.SessionAssistant.logic.Rewards.Find(
                (Match3Level.LevelReward x) => x.type == SoftCurrencyType.Stars);
            if (reward != null)
            {
                Progress += reward.count;
                m_collectItem.Progress = Progress;

                // Progress takes the unscaled star count, and the reward itself is scaled
                // afterwards, e.g. 3 stars with tokenMultiplier 2 become a reward of 6.
                reward.count = Mathf.RoundToInt(reward.count * tokenMultiplier);
                MonoSingleton<UIMainController>.Instance.StartCoroutine(SetAdditionalObject());
            }
        }
    }

    private IEnumerator SetAdditionalObject()
    {
        UILevelCompleteWindow completeWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
        // Waits until the level-complete window is visible, then looks up the anchor named after
        // the currency type plus _item; nothing is added when that anchor is missing.
        yield return new WaitUntil(() => completeWindow.IsWindowVisible());
        IAnchor currencyAnchor =
            MonoSingleton<UIMainController>.Instance.anchorController.GetAnchor(
                $"{currencyType.ToString()}_item");

        if (currencyAnchor != null)
        {
            var additionalGO = GameObject.Instantiate(additionalWindow.GetSource());
            additionalGO.transform.parent = currencyAnchor.Position.transform;
            additionalGO.transform.localPosition = Vector3.zero;
            additionalGO.transform.localScale = Vector3.one;
            additionalGO.transform.SetAsLastSibling();
        }
    }

    public virtual void Load(EventData.SEvent sEvent)
    {
        Progress = sEvent.progress;
    }

    public virtual void Save(EventData.SEvent sEvent)
    {
        sEvent.progress = Progress;
    }
}
