/*
 * Checkpoint task logic for a match-3 level. OnInit copies the level's match3 data from the
 * event's LevelEventPart, and the availability, activity and exit checks all compare that data
 * with LevelKey. When the player tries to leave a matching level, a checkpoint popup asks first;
 * on any other level the retry callback runs at once.
 */
using System;
using Assets.Scripts.Cutscene;
using InGameEvents;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using static Match3Engine.LevelLoadController;
using UnityEngine;

[NodeGroup("CheckPoint")]
public class CheckPointMatch3Logic : CoreTaskLogicEventPart, ITryAgainHandler
{
    /// <summary>
    /// Window name looked up in UIMainController for the exit confirmation.
    /// </summary>
    public const string POPUP_CHECKPOINT = "CheckPointPopup";

    [NonSerialized]
    protected AdditionalMatch3Data data;

    /// <summary>
    /// Both the match-3 type and the level key must match here, while IsActive checks only the key.
    /// </summary>
    public override bool IsLogicAvailable()
    {
        return data.type == LevelLoadController.Match3Type && data.key == LevelKey;
    }

    public override void OnInit()
    {
        LevelEventPart part = EventItem.GetPart<LevelEventPart>();
        if (part == null)
        {
            Debug.LogError("Need LevelEventPart");
            return;
        }

        // The other members all read data, so this has to run before them.
        data = part.match3Data;
    }

    public bool CanShow()
    {
        return true;
    }

    public void Exit(Action tryAgain, Action exit)
    {
        // On any other level the retry callback runs directly, with no popup.
        if (data.key != LevelKey)
        {
            tryAgain?.Invoke();
            return;
        }

        UIPopupWindow popup = UIMainController.Instance.GetWindow<UIPopupWindow>(POPUP_CHECKPOINT);
        popup.OpenPopup(x =>
        {
            // Only an Accepted result runs exit; any other result calls neither callback.
            if (x.CallbackType == PopupCallbackType.Accepted)
            {
                exit?.Invoke();
            }
        });
    }

    public override bool IsActive()
    {
        return data.key == LevelKey;
    }
}
