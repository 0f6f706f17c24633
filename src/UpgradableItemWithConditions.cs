/*
 * Data for an upgrade that advances through a fixed number of steps, either by completing matching
 * match-3 levels or by paying a price. UpgradableItemWithConditions wraps an upgrade with prices
 * and a list of condition nodes, is ready only when every node passes, and can be cloned with its
 * own node copies. UpgradableItemWithPrice pairs an upgrade with prices without conditions.
 */
using Assets.Scripts.Cutscene;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UpgradableItem
{
    [System.NonSerialized]
    public int currentProgress = 0;
    public int progress;
    public Match3Engine.Match3Type match3Type;
    public string match3TypeKey;

    public virtual void PlayLevel(System.Action onPlay = null)
    {
        // For example, with progress 3 and currentProgress 3 the level is not started and onPlay
        // is not invoked.
        if(currentProgress >= progress)
        {
            return;
        }

        var controller = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");

        controller.OnStartMatch3ButtonClick(match3Type, match3TypeKey);
        EventHelper.SafeCall(onPlay);
    }

    public virtual void TryIncreaseProgressByLevelComplete(Match3Engine.Match3Type type, string key, System.Action onLevel = null)
    {
        if (currentProgress >= progress)
        {
            return;
        }

        // Both the type and the key must match the level that was completed.
        if (match3Type == type && match3TypeKey == key)
        {
            ++currentProgress;
            EventHelper.SafeCall(onLevel);
        }
    }

    public virtual void TryIncreaseProgressByBuy(Price price, System.Action onBuy = null)
    {
        if (currentProgress >= progress)
        {
            return;
        }

        // Progress is added only if the currency was actually subtracted.
        if (MonoSingleton<GameController>.Instance.TrySubstractCurrency(price.value, price.currencyType))
        {
            ++currentProgress;
            // onBuy runs before the matching match-3 level is increased, and the increase is
            // skipped when no data exists for the key and type.
            EventHelper.SafeCall(onBuy);

            var match3Data = MonoSingleton<GameController>.Instance.GetMatch3Data(match3TypeKey, match3Type);

            if (match3Data != null)
            {
                ++match3Data.level;
            }
        }
    }
}

[System.Serializable]
public class UpgradableItemWithConditions : ScriptableObject
{
    public string cutsceneObjectName;
    public UpgradableItem upgrade;
    public List<Price> prices = new List<Price>();

    [HideInInspector]
    public List<Assets.Scripts.Cutscene.ConditionNode> conditions = new List<Assets.Scripts.Cutscene.ConditionNode>();

    /// <summary>
    /// Each node is updated right before its state is read, and the loop stops at the first failing
    /// node, so later nodes are not updated on that call. An empty list counts as ready.
    /// </summary>
    public bool IsReady()
    {
        for (var i = 0; i < conditions.Count; ++i)
        {
            var node = conditions[i];
            node.Update();

            if (!node.GetState())
            {
                return false;
            }
        }

        return true;
    }

    public UpgradableItemWithConditions Clone()
    {
        // The copy's condition list is rebuilt from each node's Clone so the copy holds its own
        // node objects and does not share them with the source asset.
        UpgradableItemWithConditions result = Instantiate(this);
        result.conditions.Clear();

        for (var i = 0; i < conditions.Count; ++i)
        {
            var node = (Assets.Scripts.Cutscene.ConditionNode)conditions[i].Clone();
            result.conditions.Add(node);
        }

        return result;
    }
}

/// <summary>
/// Plain serializable data that pairs an upgrade with its prices and has no conditions.
/// </summary>
[System.Serializable]
public class UpgradableItemWithPrice
{
    public UpgradableItem upgrade;
    public List<Price> prices;
}
